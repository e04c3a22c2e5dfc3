/*
 * Redeems gift codes against a GameSparks backend and turns a successful answer into in-game
 * rewards. A caller uses RedeemGiftCode or RedeemGiftCodeActual. If no user id is cached yet,
 * LoginThen authenticates first and then runs RedeemCode; otherwise RedeemCode runs at once.
 * RedeemCode sends a RedeemGiftCode event and raises the static onRedeemSuccess or
 * onRedeemFailure, which every awake instance subscribes to. The success handler parses the
 * returned gift, grants each item, saves and shows a popup, while failures are forwarded to the
 * instance event OnRedeemFailure.
 */
using System;
using System.Collections.Generic;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using BelmeZa;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Text.RegularExpressions;
using com.garrarel.conman.shop.bundle;

namespace MiveDor
{
	public class CouponManager : MonoBehaviour //Singleton MonoMonoBehavior
	{
		/// <summary>
		/// Static so that RedeemCode's response callback can raise them. Each instance hooks its
		/// handlers in Awake and removes them in OnDestroy. They are raised without a null check,
		/// so an instance must have woken before a response arrives.
		/// </summary>
		public static event System.Action<string, string> onRedeemSuccess;
		public static event System.Action<string, string> onRedeemFailure;
		/// <summary>
		/// Instance-level relay of onRedeemFailure for listeners on this object. It carries the
		/// code and either a user-facing message or the raw gift text.
		/// </summary>
		public event System.Action<string, string> OnRedeemFailure;

		static CouponManager _instance;
		bool _transactionInProcess;
		/// <summary>
		/// Empty until a login succeeds. The Redeem and Create entry points check it to decide
		/// whether to log in first, and RedeemCode sends it as DEVICEID.
		/// </summary>
		private string _loggedInUserId = string.Empty;
		/// <summary>
		/// Holds the code exactly as the caller passed it, before CleanCodeID runs, so getLastCode
		/// can differ from the cleaned code handed to the events.
		/// </summary>
		private string _codeToProcess = string.Empty;

		void SetStatus(string status)
		{
		}

		public static CouponManager instance
		{
			get
			{
				return _instance;
			}
		}

		public string getLastCode
		{
			get { return _codeToProcess; }
		}

		void Awake()
		{
			// The last instance to wake becomes instance, yet every instance still subscribes
			// below.
			_instance = this;
			SetStatus("CouponManager initialized");
			onRedeemSuccess += CouponManager_onRedeemSuccess;
			onRedeemFailure += CouponManager_onRedeemFailure;
		}

		private void OnDestroy()
		{
			onRedeemSuccess -= CouponManager_onRedeemSuccess;
			onRedeemFailure -= CouponManager_onRedeemFailure;
		}

		private void CouponManager_onRedeemFailure(string giftCodeID, string error)
		{
			OnRedeemFailure?.Invoke(giftCodeID, error);
		}

		private void CouponManager_onRedeemSuccess(string giftCodeID, string giftAction)
		{
			// giftAction is the payload after UnscrambleString and must be JSON for Gift. A null
			// gift or a missing item list is reported as a failure, with the payload itself as the
			// error text.
			Gift gift = JsonUtility.FromJson<Gift>(giftAction);
			if (gift == null || gift.itemList == null) {
				CouponManager_onRedeemFailure(giftCodeID, giftAction);
				return;
			}

			List<ShopBundleItem> items = gift.itemList;

			items.ForEach(
				delegate (ShopBundleItem bundle) {
					RewardData bundleReward = new RewardData();
					// The item's numeric type is cast straight to ERewardType, and its quantity
					// formula is evaluated once per item.
					bundleReward.Type = (ERewardType)bundle.type;
					bundleReward.Quantity = NCalcUtil.Evaluate(bundle.quantityFormula);
					bundleReward.SpecificId = bundle.specificId;
					bundleReward.CustomizationId = bundle.customizationId;
					MonoSingleton<RewardModule>.Instance.GiveReward(bundleReward);
				});

			// Saving only after the loop makes the stored state include every reward just granted.
			MonoSingleton<SaveModule>.Instance.ForceBackupNextSave();
			MonoSingleton<SaveModule>.Instance.SaveCurrentState(true);

			// Open screens and popups are closed before the gift popup is shown, so the new popup
			// is not among those closed.
			MonoSingleton<GameModule>.Instance.CloseScreensAndPopups();

			PopupManager popMgr = MonoSingleton<PopupManager>.Instance;
			SpecialOfferPopupData popupData = new SpecialOfferPopupData();
			popupData.Gift = gift;
			popMgr.ShowPopup(popupData);
		}

		#region RedeemCached
		public void RedeemGiftCode(string codeID)
		{
			// In editor builds, Application.isEditor passes admin = true to the login.
			if (string.IsNullOrEmpty(_loggedInUserId))
			{
				LoginToRedeem(Application.isEditor, codeID);
			}
			else
			{
				RedeemCode(codeID);
			}
		}

		/// <summary>
		/// Behaves like RedeemGiftCode but never asks for an admin login, even in the editor.
		/// </summary>
		public void RedeemGiftCodeActual(string codeID)
		{
			if (string.IsNullOrEmpty(_loggedInUserId))
			{
				LoginToRedeem(false, codeID);
			}
			else
			{
				RedeemCode(codeID);
			}
		}


		public void CreateGiftCode(string codeID, string giftAction, int maxRedemptions)
		{
			if (string.IsNullOrEmpty(_loggedInUserId))
			{
				LoginToCreate(Application.isEditor, codeID, giftAction, maxRedemptions);
			}
			else
			{
				CreateCode(codeID, giftAction, maxRedemptions);
			}
		}

		// this function just logs into the server.
		public void LoginEmptyAction()
		{
			// Goes through LoginToCreate, so after a successful login CreateCode runs with a null
			// code, a null action and a limit of 0.
			if (string.IsNullOrEmpty(_loggedInUserId))
				LoginToCreate(Application.isEditor, null, null, 0);
		}


		AuthenticationRequest AdminAuthRequest()
		{
			AuthenticationRequest request = null;

			return request;
		}

		void LoginToRedeem(bool admin, string codeID)
		{
			SetStatus("Logging in to redeem...");

			LoginThen(admin, () => 
				{
					RedeemCode(codeID);
				});
		}

		void LoginToCreate(bool admin, string codeID, string giftAction, int redeemLimit)
		{
			SetStatus("Logging in to Create...");
			LoginThen(admin, () =>
				{
					CreateCode(codeID, giftAction, redeemLimit);
				});
		}

		/// <summary>
		/// Authenticates through GameSparksCloudController. Only on success does it cache the
		/// platform user id and run action; on failure nothing is raised and the action is dropped.
		/// admin selects AdminAuthRequest's result, otherwise null is passed.
		/// </summary>
		void LoginThen(bool admin, Action action)
		{
		    GameSparksCloudController.Authenticate((success) => {
                if(success) {
                    _loggedInUserId = GameSparks.Core.GS.GSPlatform.UserId;
                    if (action != null) action();
                }
            }, admin ? AdminAuthRequest() : null);
        }

		public string CleanCodeID(string incomingCode)
		{
			// Upper-cases the code, then strips every run of characters other than ASCII letters
			// and digits, so " ab-12 cd " becomes "AB12CD". A null code throws at ToUpper.
			string cleanedString = Regex.Replace(incomingCode.ToUpper(), @"[^0-9A-Za-z]+", string.Empty);

			return cleanedString;
		}

		// this function actually sends the code to be redeemed & handles the response from the server.
		void RedeemCode(string codeID)
		{
			SetStatus("Redeeming code " + codeID);
			Debug.LogFormat("Redeeming code {0} with userID {1}", codeID, _loggedInUserId);
			_codeToProcess = codeID;

			codeID = CleanCodeID(codeID);
			GameSparks.Api.Requests.LogEventRequest logEvent = new GameSparks.Api.Requests.LogEventRequest();
			logEvent.SetEventKey("RedeemGiftCode");
			logEvent.SetEventAttribute("CODE", codeID);
			logEvent.SetEventAttribute("DEVICEID", _loggedInUserId);
			logEvent.SetEventAttribute("NOREDEEM", 0);
			logEvent.Send((response) =>
				{
				if (!response.HasErrors)
					{
						GSData scriptData = response.ScriptData;
						// The script data is parsed again from its JSON text with MiniJSON. Only a
						// result whose runtime type is exactly Dictionary<string, object> is used.
						var fleece = MiniJSON.jsonDecode(response.ScriptData.JSON);
						Dictionary<string, object> jg = null;
						if (fleece != null)
						{
							if (fleece.GetType() == typeof(Dictionary<string, object>))
							{
								jg = fleece as Dictionary<string, object>;
							}
						}

						// A missing or empty data field counts as an invalid code, even when the
						// request itself succeeded.
						if (jg != null && !string.IsNullOrEmpty(jg.getString("data")))
						{
							// The data string passes through Scramble.UnscrambleString before it
							// reaches the success handler as giftAction.
							string giftAction = Scramble.UnscrambleString(jg.getString("data"));

							SetStatus(string.Format("Code redeemed ({0}): {1}", codeID, giftAction));
							onRedeemSuccess(codeID, giftAction);
						}
						else
						{
							SetStatus(string.Format("Invalid gift code ({0})", codeID));
							onRedeemFailure(codeID, "Invalid gift code!");
						}
					}
					else
					{
						SetStatus(string.Format("Code failed ({0}): {1}", codeID, response.Errors.ToString()));
						// Request errors are reported with a generic message; the detailed errors
						// only reach SetStatus.
						onRedeemFailure(codeID, "Unknown Error, Please Try Again.");
					}
				});
		}

		void CreateCode(string codeID, string giftAction, int redeemLimit)
		{
		}
		#endregion
	}
}
