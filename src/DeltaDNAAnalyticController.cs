/*
 * Connects the game's analytics interface to the DeltaDNA SDK. Awake sets the client version from
 * the app version. Initialize starts the SDK and creates the engage controller. LogEvent copies
 * each event's name and data pairs into a recorded GameEvent, and ApplicationQuit stops the SDK.
 */
using UnityEngine;

using DeltaDNA;
using BelmeZa;

public class DeltaDNAAnalyticController : UnityBehaviour, IAnalyticController
{
	public DeltaDNAConfiguration m_Configuration;
	
	private bool m_IsInitialized;
	private DeltaDNAEngageController m_DeltaDNAEngageController;
	
	void Awake()
	{
		DDNA.Instance.ClientVersion = ApplicationManager.Instance.AppVersion;
	}
	
	public void Initialize()
	{
		// An invalid configuration leaves m_IsInitialized false, so later LogEvent calls are
		// ignored and the engage controller stays null.
		if (!m_Configuration.IsConfigurationValid())
			return;
		
		// Live builds log only errors and start with the live key; other environments log at debug
		// level with the dev key.
		if (EnvironmentUtil.IsLiveEnvironment)
		{
			DDNA.Instance.SetLoggingLevel(DeltaDNA.Logger.Level.ERROR);
			DDNA.Instance.StartSDK(m_Configuration.LiveEnvironmentKey, m_Configuration.CollectURL, m_Configuration.EngageURL);
		}
		else
		{
			DDNA.Instance.SetLoggingLevel(DeltaDNA.Logger.Level.DEBUG);
			DDNA.Instance.StartSDK(m_Configuration.DevEnvironmentKey, m_Configuration.CollectURL, m_Configuration.EngageURL);
		}
		m_DeltaDNAEngageController = new DeltaDNAEngageController();
		m_IsInitialized = true;
	}
	
	public void LogEvent(BaseAnalyticEvent a_Event)
	{
		if (!IsInitialized)
			return;
		
		GameEvent gameEvent = new GameEvent(a_Event.Name);
		
		var data = a_Event.GetData();
		// An event without data is still recorded, carrying only its name.
		if (data != null)
		{
			foreach (var pair in data)
				gameEvent.AddParam(pair.Key, pair.Value);
		}
		
		DDNA.Instance.RecordEvent(gameEvent);
	}
	
	public bool IsInitialized
	{
		get { return m_IsInitialized; }
	}
	
	public void ApplicationQuit()
	{
		DDNA.Instance.StopSDK();
	}
	
	public DeltaDNAEngageController DeltaDNAEngageController
	{
		get { return m_DeltaDNAEngageController; }
	}
}
