using System;
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;

namespace allalor.conman.input
{
	/// <summary>
	/// Reads the first touch each frame and the device back button. It raises the raw touch events
	/// (OnDown, OnMove, OnHeld every frame the touch stays down, OnUp) and sends each touch to the
	/// click detectors under it that have the highest selection order, unless that order is blocked.
	/// </summary>
	public class InputManager : MonoSingleton<InputManager>
	{
		public event Action BackButtonPressed;

		public event Action<TouchInfo> OnDown;
		public event Action<TouchInfo> OnUp;
		public event Action<TouchInfo> OnHeld;
		public event Action<TouchInfo> OnMove;

		/// <summary>
		/// How many callers block each order; an order stays blocked until every one of them has
		/// unblocked it.
		/// </summary>
		private readonly Dictionary<EInputSelectionOrder, int> mBlockedOrders = new Dictionary<EInputSelectionOrder, int>();

		private readonly Dictionary<EInputSelectionOrder, Action<TouchInfo>>[] mListeners =
		{
			new Dictionary<EInputSelectionOrder, Action<TouchInfo>>(),
			new Dictionary<EInputSelectionOrder, Action<TouchInfo>>(),
			new Dictionary<EInputSelectionOrder, Action<TouchInfo>>()
		};

		private TouchInfo mTouch;

		public bool IsTouchingScreen()
		{
			return Input.touchCount > 0;
		}

		public void BlockClickDetectionOrders(List<EInputSelectionOrder> aOrders)
		{
			foreach (var order in aOrders)
			{
				int count;
				mBlockedOrders.TryGetValue(order, out count);
				mBlockedOrders[order] = count + 1;
			}
		}

		public void UnblockClickDetectionOrders(List<EInputSelectionOrder> aOrders)
		{
			foreach (var order in aOrders)
			{
				int count;
				if (mBlockedOrders.TryGetValue(order, out count))
				{
					if (count <= 1)
					{
						mBlockedOrders.Remove(order);
					}
					else
					{
						mBlockedOrders[order] = count - 1;
					}
				}
			}
		}

		public bool IsOrderBlocked(EInputSelectionOrder aOrder)
		{
			return mBlockedOrders.ContainsKey(aOrder);
		}

		/// <summary>
		/// Calls aListener for the touches of that trigger whose highest selection order is aOrder.
		/// </summary>
		public void AttachListener(EInputSelectionOrder aOrder, ESelectionTriggerType aTrigger, Action<TouchInfo> aListener)
		{
			var listeners = ListenersOf(aTrigger);
			Action<TouchInfo> current;
			listeners.TryGetValue(aOrder, out current);
			listeners[aOrder] = current + aListener;
		}

		public void DetachListener(EInputSelectionOrder aOrder, ESelectionTriggerType aTrigger, Action<TouchInfo> aListener)
		{
			var listeners = ListenersOf(aTrigger);
			Action<TouchInfo> current;
			if (listeners.TryGetValue(aOrder, out current))
			{
				listeners[aOrder] = current - aListener;
			}
		}

		protected void Update()
		{
			if (Input.GetKeyDown(KeyCode.Escape) && BackButtonPressed != null)
			{
				BackButtonPressed();
			}

			if (Input.touchCount > 0)
			{
				ReadTouch(Input.GetTouch(0));
			}
			else if (mTouch != null)
			{
				// The touch vanished without an Ended phase: it is released where it was last seen.
				Release(mTouch.m_ScreenPosCur);
			}
		}

		private void ReadTouch(Touch aTouch)
		{
			Vector3 position = aTouch.position;
			if (mTouch == null || aTouch.phase == TouchPhase.Began)
			{
				mTouch = new TouchInfo(0);
				mTouch.HighestSelectionOrderObjects = new List<GameObject>();
				mTouch.m_TimeTouch = Time.time;
				mTouch.m_ScreenPosStart = position;
				mTouch.m_ScreenPosLast = position;
				mTouch.m_ScreenPosCur = position;
				mTouch.m_IsDown = true;
				mTouch.m_IsHeldDown = true;
				Raycast(mTouch);
				mTouch.m_StartedOn = mTouch.m_ObjectHit.collider != null ? mTouch.m_ObjectHit.collider.gameObject : null;
				Raise(OnDown, ESelectionTriggerType.OnDown);
				mTouch.m_IsDown = false;
				return;
			}

			if (aTouch.phase == TouchPhase.Ended || aTouch.phase == TouchPhase.Canceled)
			{
				Release(position);
				return;
			}

			Track(position);
			if (mTouch.m_IsMove)
			{
				Raise(OnMove, ESelectionTriggerType.OnMove);
			}
			if (OnHeld != null)
			{
				OnHeld(mTouch);
			}
		}

		private void Release(Vector3 aPosition)
		{
			Track(aPosition);
			mTouch.m_Released = true;
			mTouch.m_IsUp = true;
			mTouch.m_IsHeldDown = false;
			mTouch.m_IsClick = mTouch.DistanceFromStartPos < 50f;
			Raise(OnUp, ESelectionTriggerType.OnUp);
			mTouch = null;
		}

		private void Track(Vector3 aPosition)
		{
			mTouch.m_ScreenPosLast = mTouch.m_ScreenPosCur;
			mTouch.m_ScreenPosCur = aPosition;
			mTouch.m_ScreenPosDelta = aPosition - mTouch.m_ScreenPosLast;
			mTouch.m_ScreenDistanceTraveled += mTouch.m_ScreenPosDelta.magnitude;
			mTouch.m_IsMove = mTouch.m_ScreenPosDelta.sqrMagnitude > 0f;
			Raycast(mTouch);
		}

		/// <summary>
		/// Fills the hits and the objects of the highest unblocked selection order under the touch.
		/// </summary>
		private void Raycast(TouchInfo aTouch)
		{
			aTouch.m_ObjectsHitCount = 0;
			aTouch.m_ObjectHit = default(RaycastHit);
			aTouch.HighestSelectionOrderObjects.Clear();
			aTouch.HighestSelectionOrder = EInputSelectionOrder.Untagged;

			Camera camera = Camera.main;
			if (camera == null)
			{
				return;
			}
			// Every object along the ray is kept (nearest first); the nearest is the one touched.
			aTouch.m_ObjectsHitCount = Physics.RaycastNonAlloc(camera.ScreenPointToRay(aTouch.m_ScreenPosCur), aTouch.m_ObjectsHit);
			if (aTouch.m_ObjectsHitCount == 0)
			{
				return;
			}
			RaycastHit hit = aTouch.m_ObjectsHit[0];
			aTouch.m_ObjectHit = hit;

			var detector = hit.collider.GetComponentInParent<ClickDetector>();
			if (detector != null && !IsOrderBlocked(detector.SelectionOrder))
			{
				aTouch.HighestSelectionOrder = detector.SelectionOrder;
				aTouch.HighestSelectionOrderObjects.Add(detector.TargetObject != null ? detector.TargetObject : detector.gameObject);
				aTouch.m_TouchingInteractiveObject = true;
			}
		}

		private void Raise(Action<TouchInfo> aEvent, ESelectionTriggerType aTrigger)
		{
			TouchInfo touch = mTouch;
			if (aEvent != null)
			{
				aEvent(touch);
			}
			if (touch.HighestSelectionOrderObjects.Count == 0)
			{
				return;
			}

			Action<TouchInfo> listener;
			if (ListenersOf(aTrigger).TryGetValue(touch.HighestSelectionOrder, out listener) && listener != null)
			{
				listener(touch);
			}

			var detector = touch.m_ObjectHit.collider != null ? touch.m_ObjectHit.collider.GetComponentInParent<ClickDetector>() : null;
			if (detector == null)
			{
				return;
			}
			switch (aTrigger)
			{
				case ESelectionTriggerType.OnDown: detector.OnTouchDown(touch); break;
				case ESelectionTriggerType.OnMove: detector.OnTouchMove(touch); break;
				default: detector.OnTouchUp(touch); break;
			}
		}

		private Dictionary<EInputSelectionOrder, Action<TouchInfo>> ListenersOf(ESelectionTriggerType aTrigger)
		{
			switch (aTrigger)
			{
				case ESelectionTriggerType.OnDown: return mListeners[0];
				case ESelectionTriggerType.OnMove: return mListeners[1];
				default: return mListeners[2];
			}
		}
	}
}
