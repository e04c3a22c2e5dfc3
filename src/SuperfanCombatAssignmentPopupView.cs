/*
 * Runs the pre-fight team picker: a scrolling list of unlocked superfans, a row of fixed superfan
 * slots the player fills by tapping or dragging, and enemy slots showing the opponents. Input
 * events from the slots and list entries go to the controller, which calls back into the public
 * assign, unassign, select, hover and drag methods here. OnStart subscribes the slot events and
 * starts a coroutine. That coroutine preloads icons, waits for the scroll list, fills it, builds
 * the enemy slots and then tells the tutorial the screen is ready. Assignments live in a
 * dictionary keyed by slot index, and the fight button is interactable only while that dictionary
 * holds at least one entry.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using BelmeZa;
using Allalor.ConMan.Superfans;
using Allalor.ConMan.Tutorial;

public class SuperfanCombatAssignmentPopupView : BasePopupView
{
	[Header( "Localization" )]
	public Text m_ChooseYourTeamLabel;
	public Text m_EnemiesLabel;
	public Text m_SuperfanInfoLvlLabel;
	public Text m_SuperfanSpecialLabel;
	public Text m_SuperfanHealButtonLabel;
	public Text m_SuperfanConfirmHealLabel;
	public Text m_SuperfanCancelHealLabel;
	
	[Header( "Other" )]
	public ButtonIgloo CloseButton;
	public ButtonIgloo StartFightButton;
	public VirtualScrollList SuperfanScrollList;
	public List<SuperfanSlot> SuperfanSlotList;
	public List<EnemySlot> EnemySlotList;
	public SuperfanInfoPanel SuperfanInfoPanel;
	public EnemyInfoPanel EnemyInfoPanel;
	
	[SerializeField]
	private RData m_SuperfanSelectionPreviewRData;
	public float MaxSlotDropDistance = 125f;
	
	/// <summary>
	/// Bookkeeping for one filled slot; the icon instance is kept so it can be destroyed when the
	/// slot is cleared.
	/// </summary>
	private class AssignedSuperfan
	{
		public SuperfanSlot Slot;
		public Superfan Superfan;
		public GameObject CombatAssignmentIcon;
	}
	
	/// <summary>
	/// Keyed by index into SuperfanSlotList; a key exists only for a slot that currently holds a
	/// superfan, and a superfan sits under at most one key because AssignSuperfan removes its
	/// earlier entry first.
	/// </summary>
	private readonly Dictionary<int, AssignedSuperfan> mAssignedSuperfanDictionary = new Dictionary<int, AssignedSuperfan>();
	
	/// <summary>
	/// Floating icon instance that follows the pointer during a drag; it is non-null from
	/// ShowDraggedSuperfan until HideDraggedSuperfan.
	/// </summary>
	private GameObject mDraggedSuperfan;
	
	private SuperfanCombatAssignmentPopupController Controller
	{
		get { return (SuperfanCombatAssignmentPopupController) mController; }
	}
	
	public List<Superfan> AssignedSuperfanList
	{
		// Built fresh on each read from the dictionary values, so its order is the dictionary's
		// enumeration order rather than one sorted by slot index.
		get { return mAssignedSuperfanDictionary.Values.ToList().CreateList( assignedSuperfan => assignedSuperfan.Superfan ); }
	}
	
	public bool IsDraggingSuperfan
	{
		get { return mDraggedSuperfan != null; }
	}
	#region ViewsLifeCycle
	/// <summary>
	/// Detaches the same four slot handlers that OnStart attaches.
	/// </summary>
	protected override void Destroy()
	{
		SuperfanSlotList.ForEach( slot =>
		{
			slot.Pressed -= Controller.OnSuperfanSlotPressed;
			slot.BeginDragging -= Controller.OnSuperfanSlotBeginDragging;
			slot.ContinueDragging -= Controller.OnSuperfanSlotContinueDragging;
			slot.EndDragging -= Controller.OnSuperfanSlotEndDragging;
		} );
	}
	
	public override void OnModelInitialized( BaseModel aModel )
	{}
	
	public override void OnModelReady( BaseModel aModel )
	{}
	
	public override void OnModelUpdated( BaseModel aModel )
	{}
	
	protected override void Localize()
	{
		m_ChooseYourTeamLabel.text 		= EUiStringId.GetString( EUiStringId.Combat_Assignement_Choose_You_Team );
		m_EnemiesLabel.text 			= EUiStringId.GetString( EUiStringId.Combat_Assignement_Enemies );
		
		StartFightButton.SetLabelText( EUiStringId.GetString( EUiStringId.Combat_Assignement_Fight_Button ) );
		
		m_SuperfanInfoLvlLabel.text 		= EUiStringId.GetString( EUiStringId.Ui_Generic_Lv_Icon );
		m_SuperfanSpecialLabel.text 		= EUiStringId.GetString( EUiStringId.Superfans_Details_Power_Title );
		m_SuperfanHealButtonLabel.text 		= EUiStringId.GetString( EUiStringId.Superfans_Heal_Button );
		m_SuperfanConfirmHealLabel.text 	= EUiStringId.GetString( EUiStringId.Ui_Shop_Confrimation );
		m_SuperfanCancelHealLabel.text 		= EUiStringId.GetString( EUiStringId.General_Button_Cancel );
	}
	
	protected override void OnStart()
	{
		// forbids player to start the fight until a superfan is assigned to a combat position
		DisableFightButton(); 

		SuperfanSlotList.ForEach( slot =>
		{
			slot.Pressed += Controller.OnSuperfanSlotPressed;
			slot.BeginDragging += Controller.OnSuperfanSlotBeginDragging;
			slot.ContinueDragging += Controller.OnSuperfanSlotContinueDragging;
			slot.EndDragging += Controller.OnSuperfanSlotEndDragging;
		} );
		
		// Loading runs as a coroutine, so the list and enemy slots are filled some frames after
		// start.
		StartCoroutine( LoadRData() );
	}
	#endregion
	
	/// <summary>
	/// The order matters: icons are loaded before anything instantiates them, the entry prefab is
	/// loaded before entries are added, and the tutorial event fires only after the enemy slots
	/// exist.
	/// </summary>
	private IEnumerator LoadRData()
	{
		yield return PreloadSuperfanIcon();
		
		yield return SuperfanScrollList.PreloadRData( new List<RData> { m_SuperfanSelectionPreviewRData } );

		// this little loop is because VirtualScrollList.Awake is called in frame t+1 and there's no way to avoid that, so we have to wait for this method to be called to fill our list
		while ( !SuperfanScrollList.IsReady )
		{
			yield return null;
		}
		
		PopulateSuperfanScrollList();
		
		yield return LoadEnemySlotList();
	}
	
	private IEnumerator PreloadSuperfanIcon()
	{
		// Loads the combat icon of every superfan in SuperfanList, not only the unlocked ones, so
		// AssignSuperfan and ShowDraggedSuperfan can later instantiate rdata.target directly.
		var rDataList = MonoSingleton<SuperfanModule>.Instance.SuperfanList.CreateList( superfan => MonoSingleton<ResourceModule>.Instance.Superfan.GetCombatAssignmentIconRData( superfan ) );

		var coroutineList = rDataList.CreateList( rdata => rdata.Load() );
		
		yield return MultiRoutine.StartCoroutines( this, coroutineList.GetEnumerator() );
	}
	
	private void PopulateSuperfanScrollList()
	{
		var superfanList = new List<Superfan>();
		superfanList.AddRange( MonoSingleton<SuperfanModule>.Instance.GetUnlockedSuperfanList() );
		
		// Only Paralyzator allowed for tutorial
		if ( MonoSingleton<TutorialModule>.Instance.IsTutorialActive() )
		{
			var paralyzator = superfanList.Find( superfan => superfan.Template.referenceId == 6 );
			// The list is replaced by that single match, so the tutorial shows exactly one entry.
			superfanList.Clear();
			superfanList.Add( paralyzator );
		}
		
		// Populate list
		superfanList.ForEach( superfan =>
		{
			// Each entry carries its Superfan together with the controller handlers for press,
			// release and the three drag phases.
			SuperfanScrollList.AddItem( new VirtualScrollEntry( m_SuperfanSelectionPreviewRData,
				new SuperfanSelectionEntryData
				{
					Superfan = superfan,
					ButtonPressed = Controller.OnSuperfanPressed,
					ButtonTapped = Controller.OnSuperfanReleased,
					ButtonBeginDragging = Controller.OnSuperfanBeginDragging,
					ButtonContinueDragging = Controller.OnSuperfanContinueDragging,
					ButtonEndDragging = Controller.OnSuperfanEndDragging,
				}
			) );
		} );
		
		// Disable drag if there's less than six superfans unlocked
		if( superfanList.Count < 6 )
		{
			// Scroll dragging stays off; HideDraggedSuperfan uses the same threshold of six, so it
			// never turns dragging back on for a short list.
			SuperfanScrollList.GetListComponent<IDragBehaviour>().Enabled = false;
		}
	}
	
	private IEnumerator LoadEnemySlotList()
	{
		// Enemies come from the controller's popup data target; slot i is paired with member i, so
		// EnemySlotList needs at least as many slots as there are members.
		var enemyList = Controller.Data.Target.MemberList;
		var rdataList = new List<RData>();
		
		enemyList.ForEach( enemy =>
		{
			// rdataList is filled in the same order as enemyList, so rdataList[i] is the icon for
			// member i.
			var rdata = MonoSingleton<ResourceModule>.Instance.Enemy.GetCombatAssignmentIconRData( enemy.GetComponent<EnemyController>().ReferenceIdentifier );
			rdataList.Add( rdata );
		} );
		
		var coroutineList = new List<Coroutine>();
		rdataList.ForEach( rdata =>
		{
			coroutineList.Add( rdata.Load() );
		} );

		yield return MultiRoutine.StartCoroutines( this, coroutineList.GetEnumerator() );
		
		// For three members, slots 0, 1 and 2 each get an enemy, a press handler and a face icon;
		// any further slots are left untouched.
		for( int i = 0, length = enemyList.Count; i < length; ++i )
		{
			var slot = EnemySlotList[i];
			slot.Enemy = enemyList[i].GetComponent<EnemyController>();
			slot.Pressed += Controller.OnEnemyPressed;
			
			var faceIcon = (GameObject) Instantiate( rdataList[i].target );
			faceIcon.transform.SetParent( slot.m_FaceIconContainer.transform, false );
		}
		
		// Raised last, only after every enemy slot has been filled.
		MonoSingleton<TutorialModule>.Instance.RaiseTutorialEvent( "waitForCombatScreenReady" );
	}
	
	/// <summary>
	/// Places aSuperfan in slot aIndex, moving it if it sits elsewhere and evicting any occupant.
	/// Example: A in slot 0 and B in slot 2; AssignSuperfan(A, 2) removes A from 0, removes B from
	/// 2, then puts A in 2. If A is already in slot 2 the call does nothing. Null or locked
	/// superfans and indices past the last slot are ignored.
	/// </summary>
	public void AssignSuperfan( Superfan aSuperfan, int aIndex )
	{
		if( !aSuperfan )
		{
			return;
		}
		
		if( !aSuperfan.Progression.IsUnlocked )
		{
			return;
		}
		
		if( aIndex >= SuperfanSlotList.Count )
		{
			return;
		}
		
		// Unassign if superfan is already in the assigned list
		var assignedSuperfan = mAssignedSuperfanDictionary.Values.ToList().Find( superfan => superfan.Superfan == aSuperfan );
		if( assignedSuperfan != null )
		{
			if( assignedSuperfan.Slot == SuperfanSlotList[aIndex] )
			{
				return;
			}
			UnassignSuperfan( assignedSuperfan.Slot );
		}
		// Unassign all superfans in the same index
		UnassignSuperfan( aIndex );
		
		// Assign superfan at the chosen position
		assignedSuperfan = new AssignedSuperfan 
		{
			Slot = SuperfanSlotList[aIndex],
			Superfan = aSuperfan,
		};
		mAssignedSuperfanDictionary.Add( aIndex, assignedSuperfan );
		
		var rdata = MonoSingleton<ResourceModule>.Instance.Superfan.GetCombatAssignmentIconRData( aSuperfan.Id  );
		
		assignedSuperfan.CombatAssignmentIcon = (GameObject) Instantiate( rdata.target );
		// Parenting with false keeps the icon's local transform values under the slot container
		// instead of preserving its world position.
		assignedSuperfan.CombatAssignmentIcon.transform.SetParent( assignedSuperfan.Slot.FaceIconContainer.transform, false );
		
		// A successful assignment always leaves at least one entry, so the fight button can be
		// enabled here.
		EnableFightButton();
	}
	
	/// <summary>
	/// Slot-based overload: a slot not in SuperfanSlotList is ignored; otherwise its list index is
	/// used.
	/// </summary>
	public void AssignSuperfan( Superfan aSuperfan, SuperfanSlot aSlot )
	{
		if ( aSlot == null )
		{
			return;
		}
		
		if ( !SuperfanSlotList.Contains( aSlot ) )
		{
			return;
		}
		
		AssignSuperfan( aSuperfan, SuperfanSlotList.IndexOf( aSlot ) );
	}
	
	/// <summary>
	/// A missing key does nothing. The icon is destroyed while the entry is still reachable, then
	/// the key is removed, and removing the last entry makes the fight button non-interactable
	/// again.
	/// </summary>
	public void UnassignSuperfan( int aIndex )
	{
		if( !mAssignedSuperfanDictionary.ContainsKey( aIndex ) )
		{
			return;
		}
		
		mAssignedSuperfanDictionary[aIndex].CombatAssignmentIcon.Destroy();
		mAssignedSuperfanDictionary.Remove( aIndex );
		
		// forbids player to start the fight until a superfan is assigned to a combat position
		if ( mAssignedSuperfanDictionary.Count <= 0 )
		{
			DisableFightButton();
		}
	}
	
	public void UnassignSuperfan( SuperfanSlot aSlot )
	{
		if ( aSlot == null )
		{
			return;
		}
		
		if ( !SuperfanSlotList.Contains( aSlot ) )
		{
			return;
		}
		
		UnassignSuperfan( SuperfanSlotList.IndexOf( aSlot ) );
	}
	
	/// <summary>
	/// Looks the superfan up among the assigned entries; a superfan not in any slot is ignored.
	/// </summary>
	public void UnassignSuperfan( Superfan aSuperfan )
	{
		var assignedSuperfan = mAssignedSuperfanDictionary.Values.ToList().Find( superfan => superfan.Superfan == aSuperfan );
		if( assignedSuperfan != null )
		{
			UnassignSuperfan( assignedSuperfan.Slot );
		}
	}
	
	/// <summary>
	/// Starts a drag: a new icon is parented to the screen canvas and placed under the pointer at
	/// once, and scroll-list dragging is switched off so the list does not scroll during the drag.
	/// Null or locked superfans start nothing, leaving IsDraggingSuperfan false.
	/// </summary>
	public void ShowDraggedSuperfan( Superfan aSuperfan, PointerEventData aEventData )
	{
		if ( aSuperfan == null )
		{
			return;
		}
		
		if( !aSuperfan.Progression.IsUnlocked )
		{
			return;
		}
		
		var rdata = MonoSingleton<ResourceModule>.Instance.Superfan.GetCombatAssignmentIconRData( aSuperfan.Id );
		
		mDraggedSuperfan = (GameObject) Instantiate( rdata.target );
		mDraggedSuperfan.transform.SetParent( m_ScreenCanvas.transform, false );
		
		PlaceDraggedSuperfan( aEventData );
		
		SuperfanScrollList.GetListComponent<AbstractDragBehaviour>().Enabled = false;
	}
	
	public void PlaceDraggedSuperfan( PointerEventData aEventData )
	{
		if ( mDraggedSuperfan == null )
		{
			return;
		}
		
		// Move to mouse position
		mDraggedSuperfan.transform.position = m_ScreenCanvas.worldCamera.ScreenToWorldPoint( aEventData.position );
		
		// Highlight Hovered Slots
		aEventData.hovered.CreateListNonNull( hovered => hovered.GetComponent<SuperfanSlot>() ).ForEach( HoverSuperfanSlot );
	}
	
	/// <summary>
	/// Ends a drag by destroying the floating icon; scroll dragging is restored only for lists of
	/// six or more, matching the threshold in PopulateSuperfanScrollList.
	/// </summary>
	public void HideDraggedSuperfan()
	{
		if ( mDraggedSuperfan == null )
		{
			return;
		}
		
		mDraggedSuperfan.Destroy();
		mDraggedSuperfan = null;
		
		if ( SuperfanScrollList.Count >= 6 )
		{
			SuperfanScrollList.GetListComponent<AbstractDragBehaviour>().Enabled = true;
		}
	}
	
	/// <summary>
	/// Exactly one slot shows its hovered look; passing a slot not in the list clears them all.
	/// </summary>
	public void HoverSuperfanSlot( SuperfanSlot aSlot )
	{
		SuperfanSlotList.ForEach( slot =>
		{
			SetSlotHoveredState( slot, slot == aSlot );
		} );
	}

	public void HoverOutSuperfanSlot()
	{
		SuperfanSlotList.ForEach( slot =>
		{
			SetSlotHoveredState( slot, false );
		} );
	}
	
	/// <summary>
	/// The normal and hovered empty-state objects are kept mutually exclusive.
	/// </summary>
	private static void SetSlotHoveredState( SuperfanSlot aSlot, bool aHovered )
	{
		aSlot.NormalEmptyState.SetActive( !aHovered );
		aSlot.HoveredEmptyState.SetActive( aHovered );
	}
	
	/// <summary>
	/// Highlights only aSlot; a null or foreign slot clears every highlight.
	/// </summary>
	public void SelectSuperfan( SuperfanSlot aSlot )
	{
		SuperfanSlotList.ForEach( slot =>
		{
			slot.SelectionHightlight.SetActive( slot == aSlot );
		} );
	}
	
	/// <summary>
	/// A superfan with no slot clears the selection, so no stale highlight is left behind.
	/// </summary>
	public void SelectSuperfan( Superfan aSuperfan )
	{
		var assignedSuperfan = mAssignedSuperfanDictionary.Values.ToList().Find( superfan => superfan.Superfan == aSuperfan );
		if( assignedSuperfan != null )
		{
			SelectSuperfan( assignedSuperfan.Slot );
		}
		else
		{
			UnselectSuperfan();
		}
	}
	
	public void UnselectSuperfan()
	{
		SuperfanSlotList.ForEach( slot =>
		{
			slot.SelectionHightlight.SetActive( false );
		} );
	}
	
	/// <summary>
	/// Same one-of-many rule as slot selection: only aSlot ends up selected.
	/// </summary>
	public void SelectEnemy( EnemySlot aSlot )
	{
		EnemySlotList.ForEach( slot =>
		{
			slot.Selected = slot == aSlot;
		} );
	}
	
	public void UnselectEnemy()
	{
		EnemySlotList.ForEach( slot =>
		{
			slot.Selected = false;
		} );
	}
	
	/// <summary>
	/// Returns null for a slot outside SuperfanSlotList or for an empty slot.
	/// </summary>
	public Superfan GetAssignedSuperfan( SuperfanSlot aSlot )
	{
		if( !SuperfanSlotList.Contains( aSlot ) )
		{
			return null;
		}
		
		var index = SuperfanSlotList.IndexOf( aSlot );
		return !mAssignedSuperfanDictionary.ContainsKey( index ) ? null : mAssignedSuperfanDictionary[index].Superfan;
	}
	
	/// <summary>
	/// Without a slot, an already assigned superfan is only selected; otherwise it goes to the
	/// first free slot, and nothing happens when all slots are full. With a slot, the superfan is
	/// assigned there and the slot is selected even if AssignSuperfan returned early, for instance
	/// for a locked superfan.
	/// </summary>
	public void AssignAndSelectSuperfan( Superfan aSuperfan, SuperfanSlot aSlot = null )
	{
		if( aSlot == null )
		{
		// Select if already assigned
			if( mAssignedSuperfanDictionary.Any( keyValuePair => keyValuePair.Value.Superfan == aSuperfan ) )
			{
				SelectSuperfan( aSuperfan );
				return;
			}
			
			aSlot = GetNextEmptySlot();
			if( aSlot == null )
			{
				return;
			}
		}
		
		AssignSuperfan( aSuperfan, aSlot );
		SelectSuperfan( aSlot );
	}
	
	/// <summary>
	/// The lowest free index wins: with slots 0 and 2 filled, slot 1 is returned; null when every
	/// slot is taken.
	/// </summary>
	private SuperfanSlot GetNextEmptySlot()
	{
		for( int i = 0, length = SuperfanSlotList.Count; i < length; ++i )
		{
			if( mAssignedSuperfanDictionary.ContainsKey( i ) )
			{
				continue;
			}
			return SuperfanSlotList[i];
		}
		return null;
	}
	
	private void EnableFightButton()
	{
		StartFightButton.interactable = true;
	}
	
	private void DisableFightButton()
	{
		StartFightButton.interactable = false;
	}
	
	#region ViewWidgetsEvents
	/// <summary>
	/// UnregisterEvents removes exactly these two listeners.
	/// </summary>
	protected override void RegisterEvents()
	{
		CloseButton.onClick.AddListener( Controller.OnCloseButtonPressed );
		StartFightButton.onClick.AddListener( Controller.OnStartButtonPressed );
	}
	
	protected override void UnregisterEvents()
	{
		CloseButton.onClick.RemoveListener( Controller.OnCloseButtonPressed );
		StartFightButton.onClick.RemoveListener( Controller.OnStartButtonPressed );
	}
	#endregion
}
