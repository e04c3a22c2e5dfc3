/*
 * Loads local save slot 0, then fetches the cloud save through a chain of asynchronous callbacks
 * that each end the run with a status or start the next CloudManager step. FetchRequiredData reads
 * the local state, signals that required data is fetched, and then starts FetchCloudData. On
 * Android an unauthenticated social user is authenticated first. The chain then runs: fetch save
 * states, check whether a cloud save exists, load slot 0, and parse it. Every failing or empty
 * branch shown here stops by setting CloudStatus and raising CloudProcessCompleted. FetchCloudData
 * can be called again to retry.
 */
using UnityEngine;
using BelmeZa;
using Snowstorm.Serialization.Json;
using System;

public class CloudSavePopupModel : BaseModel
{
	public enum ECloudDataStatus : byte
	{
		Unknown,
        NoCloudData,
		CloudDataFound,
		ErrorEncountered
	}

	#region Events

	public event Action<ECloudDataStatus> CloudProcessCompleted;

	#endregion
	
	#region Public Properties
	
	public bool IsLocalNewGame
	{
		get; private set;
	}

	public GenericSaveState LocalSaveState
	{
		get; private set;
	}

	public GenericSaveState CloudSaveState
	{
		get; private set;
	}

	public string CloudSaveStateString
	{
		get; private set;
	}

	public string CloudCollectiblesString
	{
		get; private set;
	}

	public ECloudDataStatus CloudStatus
	{
		get; private set;
	}

	#endregion
	
	protected override void Destroy() { }
	
	public override void FetchRequiredData()
	{
        LocalSaveState = MonoSingleton<SaveModule>.Instance.GetSaveState(0) as GenericSaveState;
        // A missing save, or one with UserLevel 0, counts as a new game; the null check comes
        // first, so UserLevel is never read on a null state.
        IsLocalNewGame = LocalSaveState == null || LocalSaveState.UserLevel == 0;
        // Required data is signalled before the cloud fetch starts, so listeners can use the local
        // state while the cloud result is still pending.
        OnRequiredDataFetched();

        FetchCloudData();
	}

    public void FetchCloudData()
    {
        // Resetting here keeps a retry from showing an earlier run's status or cloud state;
        // CloudSaveStateString and CloudCollectiblesString are not cleared and keep their earlier
        // values.
        CloudStatus = ECloudDataStatus.Unknown;
        CloudSaveState = null;

        // Only Android needs authentication before fetching; on other platforms, or when already
        // authenticated, the fetch starts at once.
        if (Application.platform == RuntimePlatform.Android && !Social.localUser.authenticated)
        {
            Social.localUser.Authenticate(OnAuthenticationResponse);
        }
        else
        {
            FetchSaveStates();
        }
    }

    private void FetchSaveStates()
    {
        MonoSingleton<CloudManager>.Instance.FetchSaveStates(OnSaveStatesFetched);
    }

    private void OnAuthenticationResponse(bool aIsAuthenticated)
    {
        if (!aIsAuthenticated)
        {
            NotifyCloudProcessCompleted(ECloudDataStatus.ErrorEncountered);
            return;
        }

        FetchSaveStates();
    }

    private void OnSaveStatesFetched(bool aIsSuccess)
    {
        if (!aIsSuccess)
        {
            NotifyCloudProcessCompleted(ECloudDataStatus.ErrorEncountered);
            return;
        }

        MonoSingleton<CloudManager>.Instance.IsCloudSave(IsCloudSaveCheckCompleted);
    }

    private void IsCloudSaveCheckCompleted(bool aIsSuccess, bool aIsCloudSave)
	{
		if (!aIsSuccess)
		{
			NotifyCloudProcessCompleted(ECloudDataStatus.ErrorEncountered);
			return;
		}

		if (!aIsCloudSave)
		{
            NotifyCloudProcessCompleted(ECloudDataStatus.NoCloudData);
			return;
		}

		MonoSingleton<CloudManager>.Instance.LoadFromCloud(0, OnCloudDataLoaded);
	}

    private void OnCloudDataLoaded(bool aIsSuccess, string aCloudString)
	{
        var cloudLog = Logger.GetConsoleLog(ELogCategory.Cloud);

        if (!aIsSuccess)
        {
            cloudLog.Log("Cloud data load failed to succeed", ELogLevel.Error);
            NotifyCloudProcessCompleted(ECloudDataStatus.ErrorEncountered);
            return;
        }

        // A load that succeeds but returns null or empty text is reported as NoCloudData rather
        // than as an error.
        if (string.IsNullOrEmpty(aCloudString))
        {
            cloudLog.Log("No cloud data to load", ELogLevel.Error);
            NotifyCloudProcessCompleted(ECloudDataStatus.NoCloudData);
            return;
        }

		try
		{
			// The first part is the save state and an optional second part the collectibles.
			var splitSaveState = aCloudString.Split(new[] { ";;;" }, StringSplitOptions.RemoveEmptyEntries);

			// The text is split on ";;;" with empty pieces dropped, so "A;;;B" yields ["A","B"]
			// and text without the separator yields a single entry holding only the save state.
			CloudSaveStateString = splitSaveState[0];
			// A parse failure, or a null result that makes the next line throw, is caught below
			// and reported as ErrorEncountered.
			CloudSaveState = Json.FromJson<GenericSaveState>(CloudSaveStateString);
			// The cloud save's timestamp is recorded on CloudManager before listeners are
			// notified.
			MonoSingleton<CloudManager>.Instance.LastSuccessfulSaveTimestamp = CloudSaveState.LastSaveTimestamp;

			if (splitSaveState.Length > 1)
			{
				// With no second part, CloudCollectiblesString keeps whatever value it held
				// before.
				CloudCollectiblesString = splitSaveState[1];
			}

			cloudLog.Log("Cloud data successfully loaded and parsed", ELogLevel.Info);
			NotifyCloudProcessCompleted(ECloudDataStatus.CloudDataFound);
		}
		catch(Exception exception)
		{
			cloudLog.Log("Exception while attempting to parse cloud save " + exception, ELogLevel.Error);
			NotifyCloudProcessCompleted(ECloudDataStatus.ErrorEncountered);
		}
	}

	/// <summary>
	/// The status is stored before the event fires, so handlers that read CloudStatus see the new
	/// value; with no subscribers only the status changes.
	/// </summary>
	private void NotifyCloudProcessCompleted(ECloudDataStatus status)
	{
		CloudStatus = status;
		if (this.CloudProcessCompleted != null)
		{
			this.CloudProcessCompleted(status);
		}
	}
}
