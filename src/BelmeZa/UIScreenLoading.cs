/*
 * Loading screen that sits between two screens and hands control back to whoever opened it.
 * InitInfos receives the callbacks and the data for the previous and next screens. Once the intro
 * animation finishes, the ready callback fires once. The load is then finished either by an
 * outside call to EndLoading or BreakAndGoTo, or automatically after a fixed delay when no answer
 * is awaited. Both finishers invoke the stored loaded callback at most once.
 */
using UnityEngine;
using System.Collections;
using BelmeZa;
using BelmeZa.Logging;
using System;
using System.Collections.Generic;

namespace BelmeZa
{
	public class UIScreenLoading : UIScreen
	{
		Action<RData, object, Action<UIScreen>>	m_OnScreenLoaded;
		Action<UIScreenLoading>					m_OnReady;
		public RData							m_PreviousScreen;
		public RData							m_NextScreen;
		/// <summary>
		/// When false, the screen ends itself after m_DefaultLoadingTime seconds of scaled time
		/// instead of waiting for EndLoading.
		/// </summary>
		public bool 							m_WaitForLoadingAnswer = true;
		public float							m_DefaultLoadingTime = 2f;
		
		public override void InitInfos(System.Object aInfos)
		{
			base.InitInfos(aInfos);
			// Expects exactly four elements in this order: ready callback, loaded callback,
			// previous screen, next screen. An element of the wrong type throws an
			// InvalidCastException from the casts, while a wrong length or a non-array argument
			// only logs an error and leaves the fields unchanged.
			var list = aInfos as System.Object[];
			if (list != null)
			{
				object[] infos = list as object[];
				if (infos.Length == 4)
				{
					m_OnReady = (Action<UIScreenLoading>)infos[0];
					m_OnScreenLoaded = (Action<RData, object, Action<UIScreen>>)infos[1];
					m_PreviousScreen = (RData)infos[2];
					m_NextScreen = (RData)infos[3];
				}
				else
				{
					BelmeZa.Logging.Debug.LogError("[UIScreenLoading.InitInfos] Argument needed is : object[] {System.Action<UIScreenLoading>, System.Action}");
				}
			}
			else
			{
				BelmeZa.Logging.Debug.LogError("[UIScreenLoading.InitInfos] Argument needed is : object[] {System.Action<UIScreenLoading>, System.Action}");
			}
		}
		
		protected override void OnAnimationDoneCall(bool aIsIntro)
		{
			base.OnAnimationDoneCall(aIsIntro);
			
			// Ignore if we are about to leave this loading screen
			if (!aIsIntro)
				return;
			
			// Notify ready
			if (m_OnReady != null)
			{
				// Cleared after the call so that a later intro does not notify the same listener
				// again.
				m_OnReady(this);
				m_OnReady = null;
			}
			else if (m_WaitForLoadingAnswer)
			{
				BelmeZa.Logging.Debug.LogWarning("[UIScreenLoading] A UIScreenLoading has been instantiated but noboby is listening ScreenManager.OnLoadingScreenLoaded Be sure to listen this event in order to continue LoadingScreen process when the loading is finished.");
			}
			// Runs whether or not a ready listener existed, so the automatic path needs no
			// listener.
			if (!m_WaitForLoadingAnswer)
				this.StartCoroutineAdvanced(WaitAndLoadNextScene());
		}
		
		private IEnumerator WaitAndLoadNextScene()
		{
			yield return new WaitForSeconds(m_DefaultLoadingTime);
			EndLoading();
		}

		public virtual void EndLoading()
		{
			if (m_OnScreenLoaded	== null)
			    	return;

			// The field is cleared before invoking, so a second EndLoading or BreakAndGoTo, even
			// one made from inside the callback, returns early. Here no target screen is passed.
			Action<RData, object, Action<UIScreen>> onScreenLoaded = m_OnScreenLoaded;
			m_OnScreenLoaded = null;
			onScreenLoaded(null, null, null);
		}
		
		public virtual void BreakAndGoTo(RData aScreen, object aScreenInfos, Action<UIScreen> aCallback)
		{
			if (m_OnScreenLoaded	== null)
			    	return;

			// Same one-shot handoff as EndLoading, but it forwards an explicit target screen, its
			// infos and a callback.
			Action<RData, object, Action<UIScreen>> onScreenLoaded = m_OnScreenLoaded;
			m_OnScreenLoaded = null;
			onScreenLoaded(aScreen, aScreenInfos, aCallback);
		}
	}
}
