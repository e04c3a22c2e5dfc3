using DG.Tweening;
using System;
using UnityEngine;

namespace allalor.conman.input {
	public class ClickDetector : MonoBehaviour {
		public event Action<TouchInfo> OnTouchUpDetection;
		public event Action<TouchInfo> OnTouchDownDetection;
		public event Action<TouchInfo> OnTouchMoveDetection;

		public GameObject TargetObject;

		// Popup input should always be last otherwise OnTouchDetection will never be triggered unless the popup is closed.
		public EInputSelectionOrder SelectionOrder;

		[BitMask]
		public ESelectionTriggerType SelectionTriggers;

		public bool IsInputBlocked { get; private set; }

		#region Setter
		public void SetTargetObject (GameObject aTargetObject) {
			TargetObject = aTargetObject;
		}
		#endregion
		/// <summary>
		/// Drops every listener and the target, so a pooled detector does not send input to its old
		/// owners.
		/// </summary>
		public void Clear () {
			TargetObject = null;

			OnTouchUpDetection = null;
			OnTouchDownDetection = null;
			OnTouchMoveDetection = null;
		}

		#region Touch Detection Methods
		/// <summary>
		/// Called when the we've detected a Touch Up
		/// </summary>
		/// <param name="aTouchInfo">A Touch Info.</param>
		public void OnTouchUp (TouchInfo aTouchInfo) {
			if (IsInputBlocked) {
				return;
			}

			if (OnTouchUpDetection == null) {
				return;
			}

			// A release over GUI passes only when the order is Exposed.
			if (aTouchInfo.m_IsOverGUI && SelectionOrder != EInputSelectionOrder.Exposed) {
				return;
			}

			// A release 50 units or more from where the touch started counts as a drag, not a tap.
			if (aTouchInfo.DistanceFromStartPos >= 50f) {
				return;
			}

			OnTouchUpDetection(aTouchInfo);
		}

		/// <summary>
		/// Called when we've detected a Touch Move
		/// </summary>
		/// <param name="aTouchInfo">A Touch Info.</param>
		public void OnTouchMove (TouchInfo aTouchInfo) {
			if (IsInputBlocked) {
				return;
			}

			if (OnTouchMoveDetection == null) {
				return;
			}

			OnTouchMoveDetection(aTouchInfo);
		}

		/// <summary>
		/// Called when we've detected a Touch Down
		/// </summary>
		/// <param name="aTouchInfo">A Touch Info.</param>
		public void OnTouchDown (TouchInfo aTouchInfo) {
			if (IsInputBlocked) {
				return;
			}

			if (OnTouchDownDetection == null) {
				return;
			}

			if (aTouchInfo.m_IsOverGUI) { // avoid forcing focus to popup objets (underneth)
				return;
			}

			// A press is rejected once it has moved 50 screen units in total or 20 from its start.
			if ((aTouchInfo.m_ScreenDistanceTraveled >= 50f) || (aTouchInfo.DistanceFromStartPos >= 20f)) {
				return;
			}

			OnTouchDownDetection(aTouchInfo);
		}

		/// <summary>
		/// While blocked, all three touch handlers return before any listener is called.
		/// </summary>
		public void BlockInputDetection () {
			IsInputBlocked = true;
		}

		public void UnblockInputDetection () {
			IsInputBlocked = false;
		}
		#endregion

		
	}
}
