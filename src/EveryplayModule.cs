/// <summary>
/// Holds the game's EveryplayController and tells listeners when a recording starts uploading.
/// </summary>
public class EveryplayModule : AbstractModule<EveryplayModule>
{
	#region Private Member(s)

	private readonly EveryplayController mController = new EveryplayController();

	#endregion

	#region Public Event(s)

	public event System.Action UploadStarted;

	#endregion

	#region Public Properties

	/// <summary>
	/// Whether the SDK runs on this device at all.
	/// </summary>
	public bool IsEveryplaySupported { get { return Everyplay.IsSupported(); } }

	public EveryplayController Controller { get { return mController; } }

	#endregion

	#region Protected Method(s)

	protected override void Destroy()
	{
		Everyplay.UploadDidStart -= OnUploadDidStart;
	}

	protected override void OnModuleReady()
	{
		Everyplay.UploadDidStart += OnUploadDidStart;
	}

	protected override void OnTemplateFilesUpdated()
	{
	}

	#endregion

	#region Private Method(s)

	private void OnUploadDidStart(int aVideoId)
	{
		if (UploadStarted != null)
		{
			UploadStarted();
		}
	}

	#endregion
}
