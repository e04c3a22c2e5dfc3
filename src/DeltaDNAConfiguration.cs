/*
 * Holds the DeltaDNA environment keys and endpoint URLs as a serialized asset, exposed through
 * read-only properties.
 */
using UnityEngine;

public class DeltaDNAConfiguration : ScriptableObject
{
	[SerializeField]
	private string m_LiveEnvironmentKey;
	[SerializeField]
	private string m_DevEnvironmentKey;
	[SerializeField]
	private string m_CollectURL;
	[SerializeField]
	private string m_EngageURL;
	
	public string LiveEnvironmentKey
	{
		get { return m_LiveEnvironmentKey; }
	}
	
	public string DevEnvironmentKey
	{
		get { return m_DevEnvironmentKey; }
	}
	
	public string CollectURL
	{
		get { return m_CollectURL; }
	}
	
	public string EngageURL
	{
		get { return m_EngageURL; }
	}
	
	/// <summary>
	/// Only the two environment keys and the collect URL are checked, each against the empty
	/// string, so the engage URL may be left blank.
	/// </summary>
	public bool IsConfigurationValid()
	{
		bool isValid = m_LiveEnvironmentKey != string.Empty &&
						m_DevEnvironmentKey != string.Empty &&
						m_CollectURL != string.Empty;
		return isValid;
	}
}
