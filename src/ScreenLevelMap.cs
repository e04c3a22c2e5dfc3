using UnityEngine;

/// <summary>
/// Server entry.
/// </summary>
[System.Serializable]
public class ServerEntry
{
    public string m_Name;
    public string m_Where2GoURL;
    public string m_Where2GoName;
}

/// <summary>
/// Scriptable object that holds the list of servers.
/// </summary>
public class ServerMap : ScriptableObject
{
    #region Private & Serialized Fields

    /// <summary>
    /// The server list.
    /// </summary>
    [SerializeField]
    private ServerEntry[] m_ServerList;

    /// <summary>
    /// The active server index.
    /// </summary>
	private int mActiveServerIndex;

    #endregion

    #region Properties / Getters

    /// <summary>
    /// Gets the active server.
    /// </summary>
    /// <value>The active server.</value>
    public ServerEntry ActiveServer
    {
        // An empty server list makes this throw. The index is not serialized, so it is set again
        // in OnEnable.
        get { return m_ServerList[mActiveServerIndex]; }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Switchs to next server.
    /// </summary>
    public void SwitchToNextServer()
    {
        mActiveServerIndex++;

        // The index wraps around. With three servers, index 2 moves to 0.
        if (mActiveServerIndex >= m_ServerList.Length)
        {
            mActiveServerIndex = 0;
        }
    }

    #endregion

    #region Private Methods

	private void OnEnable()
    {
        // The name must match exactly, including case. If no entry is named PROD, the index keeps
        // its current value, which starts at 0.
        SetActiveServerByName("PROD");
    }

	/// <summary>
    /// Sets the index of the active server by its name.
    /// </summary>
    /// <param name="aName">A name.</param>
	private void SetActiveServerByName(string aName)
    {
        for (int i = 0, lCount = m_ServerList.Length; i < lCount; ++i)
        {
        	if (m_ServerList[i].m_Name == aName)
            {
                mActiveServerIndex = i;
                break;
            }
        }
    }

    #endregion
}
