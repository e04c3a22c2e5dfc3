using com.garrarel.conman.everyplay.configuration;
using UnityEngine;

/// <summary>
/// The game's side of the Everyplay SDK: recording, face cam, replay, sharing and the video feed,
/// plus the thumbnail of the last recording.
/// </summary>
public class EveryplayController
{
	#region Constructor(s)

	public EveryplayController()
	{
		Everyplay.ThumbnailTextureReady += OnThumbnailTextureReady;
	}

	#endregion

	#region Public Properties

	public bool IsRecording { get { return Everyplay.IsRecording(); } }

	/// <summary>
	/// Whether the device and its system can record.
	/// </summary>
	public bool IsRecordingSupported { get { return Everyplay.IsRecordingSupported(); } }

	/// <summary>
	/// Single-core devices may only record when the EveryplayConfiguration template allows them.
	/// </summary>
	public bool IsUserAbleToRecord
	{
		get
		{
			EveryplayConfiguration configuration = TemplateManager.Instance.GetFirstTemplate<EveryplayConfiguration>();
			return SystemInfo.processorCount > 1 || (configuration != null && configuration.allowSingleCoreDevices);
		}
	}

	public bool IsFaceCamEnabled { get { return Everyplay.FaceCamIsSessionRunning(); } }

	/// <summary>
	/// The thumbnail of the last recording, null until the SDK has given one.
	/// </summary>
	public Texture2D Thumbnail { get; private set; }

	#endregion

	#region Public Method(s)

	public void StartRecording()
	{
		Everyplay.StartRecording();
	}

	public void StopRecording()
	{
		Everyplay.StopRecording();
	}

	public void PlayLastRecording()
	{
		Everyplay.PlayLastRecording();
	}

	public void ShowSharingWindow()
	{
		Everyplay.ShowSharingModal();
	}

	public void ShowGameFeed()
	{
		Everyplay.Show();
	}

	public void EnableFaceCam()
	{
		Everyplay.FaceCamStartSession();
	}

	public void DisableFaceCam()
	{
		Everyplay.FaceCamStopSession();
	}

	#endregion

	#region Private Method(s)

	private void OnThumbnailTextureReady(Texture2D aTexture, bool aPortrait)
	{
		Thumbnail = aTexture;
	}

	#endregion
}
