/*
 * Base combat component whose Awake caches the sibling CombatTeamMember for subclasses to use.
 */
using BelmeZa;

using UnityEngine;


public abstract class CombatActorComponent : UnityBehaviour
{
	public bool IsEnabled = true;


	public CombatTeamMember CombatActor { get; private set; }


	protected virtual void Awake() => CombatActor = GetComponent<CombatTeamMember>();
}
