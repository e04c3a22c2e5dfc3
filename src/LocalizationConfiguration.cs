using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The languages the game is offered in (in the order the server selector cycles through them)
/// and the one it starts with.
/// </summary>
public class LocalizationConfiguration : ScriptableObject
{
	public List<ELanguage> m_AvailableLanguages = new List<ELanguage>();

	public ELanguage m_DefaultLanguage;
}
