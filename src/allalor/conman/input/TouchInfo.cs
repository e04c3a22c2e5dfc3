using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace allalor.conman.input
{
	public class TouchInfo 
	{
		/// <summary>
		/// Upper bound on stored ray hits; m_ObjectsHit is allocated once at this size and reused
		/// for every cast.
		/// </summary>
		public const int MAX_HIT_COUNT = 32;
		
		// Touch
		public int      m_TouchID;

		// State for raycast on 3D objects
		public RaycastHit    m_ObjectHit;
		public RaycastHit[]  m_ObjectsHit;
		/// <summary>
		/// Number of valid entries at the front of m_ObjectsHit; slots past this count are left
		/// over from earlier casts.
		/// </summary>
		public int           m_ObjectsHitCount;
		
		// A list of all gameobjects hit by the ray and having the highest input selection order, used for multi RayCasting
		public EInputSelectionOrder 		HighestSelectionOrder;
		public List<GameObject>				HighestSelectionOrderObjects;

		// State for touch on interactive objects
		public bool         m_TouchingInteractiveObject;
		
		// State for GUI
		public bool         m_HasStartedOverGUI;
		public bool         m_IsOverGUI;
		public GameObject   m_UIHit;
		public GameObject   m_NGUIUnderInput;
		
		public bool         m_Released;
		public bool         m_DoubleTap;
		public float        m_TimeTouch;
		public float        m_ScreenDistanceTraveled;
		public Vector3      m_ScreenPosStart;
		public Vector3   	m_ScreenPosCur;
		public Vector3      m_ScreenPosDelta;
		public Vector3	 	m_ScreenPosLast;
		
		public GameObject 	m_StartedOn;
		
		// Logical touch state
		public bool         m_IsClick;
		public bool         m_IsDown;
		public bool         m_IsUp;
		public bool         m_IsMove;
		public bool         m_IsHeldDown;

		/// <summary>
		/// HighestSelectionOrderObjects is not created here, so IsHighestOrderObject throws until
		/// another part of the code assigns the list.
		/// </summary>
		public TouchInfo( int aTouchId ) 
		{
			m_TouchID = aTouchId;
			
			// Setup raycast
			m_ObjectsHit = new RaycastHit[MAX_HIT_COUNT];
		}
		
		/// <summary>
		/// Straight-line screen distance from start to current position, e.g. (0,0) to (3,4) gives
		/// 5, unlike the accumulated path length.
		/// </summary>
		public float DistanceFromStartPos
		{
			get { return Vector3.Distance(m_ScreenPosStart, m_ScreenPosCur); }
		}

		public bool IsHighestOrderObject( GameObject targetObj )
		{
			return HighestSelectionOrderObjects.Contains(targetObj);
		}

	}
}
