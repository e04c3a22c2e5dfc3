/*
 * Base class for UI screens that runs every IUIScreenAnimation component on its own GameObject as
 * an intro or outro, then reports completion through an overridable hook. StartIntro or StartOutro
 * builds one iterator per animation component and hands the list to PlayAnimations. Once that
 * batch is done, PlayAnimations calls OnAnimationDoneCall with the direction, which subclasses
 * such as UIScreenLoading use to drive their own flow. Camera work and hiding on destruction are
 * forwarded to ScreenManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using BelmeZa;
namespace BelmeZa
{
	public class UIScreen : UnityBehaviour
	{
		public List<Camera> m_ScreenCameras;

		public ScreenManager.Layer	m_DefaultLayer;
		
		protected IEnumerable<MonoBehaviour>	m_BaseRaycasters;

		/// <summary>
		/// Caches the raycasters under this object on first access, so children added or removed
		/// later are not seen until BaseRaycastersRefresh is read.
		/// </summary>
		public IEnumerable<MonoBehaviour> BaseRaycasters { get {
			if (m_BaseRaycasters != null)
				return m_BaseRaycasters;
			m_BaseRaycasters = gameObject.GetComponentsInChildren<UnityEngine.EventSystems.BaseRaycaster>();
			return m_BaseRaycasters;
		} }
		
		/// <summary>
		/// Always rescans the children and replaces the cache, so later reads of BaseRaycasters
		/// return this fresh set.
		/// </summary>
		public IEnumerable<MonoBehaviour> BaseRaycastersRefresh { get {
			m_BaseRaycasters = gameObject.GetComponentsInChildren<UnityEngine.EventSystems.BaseRaycaster>();
			return m_BaseRaycasters;
		} }
		
		public virtual void InitInfos(System.Object aInfos)
		{
			// Override this if you need some infos
		}
		
		protected void OnDestroy()
		{
			base.OnDestroy ();
			// Hiding is skipped when the manager is disabled or no longer holds this screen, so a
			// screen already removed is not hidden a second time.
			if (ScreenManager.IsEnabled && ScreenManager.Instance.ContainsScreen(this))
			{
				// We are the only one responsible for calling this
				ScreenManager.Instance.HideScreen(this);
			}
		}
		
		public virtual Coroutine StartIntro()
		{
			// An inactive object cannot run coroutines, so null is returned and
			// OnAnimationDoneCall is never reached for this call.
			if (!gameObject.activeInHierarchy)
				return null;
			List<IEnumerator> coroutines = new List<IEnumerator>();
			Component[] comps = GetComponents<Component>();
			foreach (Component cpt in comps) {
				// Only components on this GameObject itself are checked, not its children, and
				// calling PlayIntro here only creates each iterator.
				if ((cpt as IUIScreenAnimation) != null) {
					coroutines.Add((cpt as IUIScreenAnimation).PlayIntro());
				}
			}
			return this.StartCoroutineAdvanced(PlayAnimations(coroutines, true));
		}
		
		public virtual Coroutine StartOutro()
		{
			if (!gameObject.activeInHierarchy)
				return null;
			List<IEnumerator> coroutines = new List<IEnumerator>();
			Component[] comps = GetComponents<Component>();
			foreach (Component cpt in comps) {
				if ((cpt as IUIScreenAnimation) != null) {
					coroutines.Add((cpt as IUIScreenAnimation).PlayOutro());
				}
			}
			return this.StartCoroutineAdvanced(PlayAnimations(coroutines, false));
		}
		
		public void UpdateScreenCameras() {
			ScreenManager.Instance.UpdateScreenCameras(this);
		}
		
		public void RestoreScreenCamerasInputs() {
			ScreenManager.Instance.RestoreScreenCamerasInputs(this);
		}

		IEnumerator PlayAnimations(List<IEnumerator> aAnimations, bool aIsIntro)
		{
			// Wait for all anim to finish
			yield return MultiRoutine.StartCoroutines(this, aAnimations.ToArray());
			// Notify end
			
			OnAnimationDoneCall(aIsIntro);
		}
		
		protected virtual void OnAnimationDoneCall(bool aIsIntro)
		{
			// Callback for specific screen animation
		}
	}
}
