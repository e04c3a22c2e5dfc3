/*
 * Starts the Facebook SDK and forwards app events and purchases to it once it is ready.
 * InitializeFacebook starts a two-second timeout coroutine and then initializes the SDK.
 * FacebookInitialized is raised when the SDK reports ready, when the timeout expires, or when
 * initialization throws, so listeners proceed whether or not the SDK came up.
 * mIsFacebookInitialized is set only by the SDK callback and gates every tracking call and the
 * activation on resume; calls made before then are dropped.
 */
using System.Collections;
using Facebook.Unity;

public class FacebookModule : AbstractModule<FacebookModule>
{
	#region Private Member(s)

	/// <summary>
	/// Kept so the ready callback can stop the timeout; set to null once stopped.
	/// </summary>
	private IEnumerator mInitializationTimeoutCoroutine;
	private bool mIsFacebookInitialized;

	#endregion

	#region Public Event(s)

	public event System.Action FacebookInitialized;

	#endregion

	#region Protected Method(s)

	protected override void Destroy()
	{
		if (ApplicationManager.IsInstantiated)
		{
			ApplicationManager.Instance.ApplicationResumed -= OnApplicationResumed;
		}
	}

	protected override void OnModuleReady()
	{
		ApplicationManager.Instance.ApplicationResumed += OnApplicationResumed;
	}

	protected override void OnTemplateFilesUpdated()
	{
	}

	#endregion

	#region Public Method(s)

	public void InitializeFacebook()
	{
		// Stored before the SDK call because an already initialized SDK calls back at once, and
		// that callback must find the coroutine to stop it.
		mInitializationTimeoutCoroutine = TimeOutFacebookInitialization();
		StartCoroutine(mInitializationTimeoutCoroutine);

		try
		{
			if (FB.IsInitialized)
			{
				OnFacebookInitialized();
			}
			else
			{
				FB.Init(OnFacebookInitialized);
			}
		}
		catch (System.Exception exception)
		{
			UnityEngine.Debug.LogError("[FacebookModule::InitializeFacebook] Could not initialize Facebook: " + exception.Message);
			FacebookInitialized.Raise();
		}
	}

	private void OnFacebookInitialized()
	{
		mIsFacebookInitialized = true;

		if (mInitializationTimeoutCoroutine != null)
		{
			StopCoroutine(mInitializationTimeoutCoroutine);
			mInitializationTimeoutCoroutine = null;
		}

		FB.ActivateApp();
		FacebookInitialized.Raise();

	}
	
	private void TrLoginFB()
	{
		FB.LogInWithReadPermissions(null, result =>
		{
			if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
			{
				GenericMessagePopupData popupData = new GenericMessagePopupData
				{
					TitleText = EAppStringId.GetString(EAppStringId.App_Asset_Bundles_Template_Error_Title),
					MessageText = EAppStringId.GetString(EAppStringId.FACEBOOK_REQUIRED),
					ButtonText = EAppStringId.GetString(EAppStringId.General_Button_Okay),
					PopupClosedCallback = response =>
					{
						TrLoginFB();
					},
					IsDuringLoading = true
				};
				PopupManager.Instance.ShowPopup(popupData);

			}
			
		});
	}

	/// <summary>
	/// Re-reports app activation on each resume, but only after the SDK ready callback has run.
	/// </summary>
	private void OnApplicationResumed()
	{
		if (!mIsFacebookInitialized)
		{
			return;
		}

		FB.ActivateApp();
	}

	public void TrackEvent(string aEventName)
	{
		if (!mIsFacebookInitialized)
		{
			return;
		}

		FB.LogAppEvent(aEventName);
	}

	public void TrackEvent(string aEventName, float aValueToSum)
	{
		if (!mIsFacebookInitialized)
		{
			return;
		}

		// Values that ApproximatesTo treats as zero skip the event, so spending a quantity of 0
		// logs nothing.
		if (aValueToSum.ApproximatesTo(0.0f))
		{
			return;
		}

		FB.LogAppEvent(aEventName, aValueToSum);
	}

	public void TrackEvent(string aEventName, System.Collections.Generic.Dictionary<string, object> aParameters)
	{
		if (!mIsFacebookInitialized)
		{
			return;
		}

		FB.LogAppEvent(aEventName, null, aParameters);
	}

	public void TrackEvent(string aEventName, float aValueToSum, System.Collections.Generic.Dictionary<string, object> aParameters)
	{
		if (!mIsFacebookInitialized)
		{
			return;
		}

		if (aValueToSum.ApproximatesTo(0.0f))
		{
			return;
		}

		FB.LogAppEvent(aEventName, aValueToSum, aParameters);
	}

	public void TrackPurchase(float aPrice, string aCurrency)
	{
		if (!mIsFacebookInitialized)
		{
			return;
		}

		FB.LogPurchase(aPrice, aCurrency);
	}

	public void TrackPurchase(float aPrice, string aCurrency, System.Collections.Generic.Dictionary<string, object> aParameters)
	{
		if (!mIsFacebookInitialized)
		{
			return;
		}

		FB.LogPurchase(aPrice, aCurrency, aParameters);
	}

	public void TrackSoftCurrencySpent(int aQuantity, string aContext)
	{
		System.Collections.Generic.Dictionary<string, object> parameters = new System.Collections.Generic.Dictionary<string, object>
		{
			{ "Quantity", aQuantity },
			{ "Context", aContext }
		};

		TrackEvent("SoftCurrencySpent", aQuantity, parameters);
	}

	/// <summary>
	/// Uses the SDK's standard spent-credits event name, with the quantity as the summed value.
	/// </summary>
	public void TrackHardCurrencySpent(int aQuantity, string aContext)
	{
		System.Collections.Generic.Dictionary<string, object> parameters = new System.Collections.Generic.Dictionary<string, object>
		{
			{ "Quantity", aQuantity },
			{ "Context", aContext }
		};

		TrackEvent("fb_mobile_spent_credits", aQuantity, parameters);
	}

	#endregion

	#region Private Method(s)

	/// <summary>
	/// Counts scaled frame time, so Time.timeScale changes how long the wait lasts; reaching two
	/// seconds raises FacebookInitialized while the SDK flag stays false.
	/// </summary>
	private IEnumerator TimeOutFacebookInitialization()
	{
		const float mInitializationTimeOut = 2.0f;
		for (float elapsed = 0.0f; elapsed < mInitializationTimeOut; elapsed += UnityEngine.Time.deltaTime)
		{
			yield return null;
		}

		FacebookInitialized.Raise();
	}

	#endregion
}
