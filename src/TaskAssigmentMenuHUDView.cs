using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using BelmeZa;
using com.garrarel.conman.inventory.staff.task;
using System.Linq;
using allalor.conman.input;

/// <summary>
/// View for the assignment menu. It shows the sorted staff list, the job header, the hire panel or
/// locked panel, and the scroll arrows.
/// </summary>
public class TaskAssigmentMenuHUDView : BaseView
{
	// CONSTANTS //
	
	#region Private constants
	private const string MAINTENANCE_ICON_NAME = "UI_ICO_maintenance";	// Sprite name for maintenance staff type icon
	private const string SECURITY_ICON_NAME = "UI_ICO_security";		// Sprite name for security staff type icon
	private const string PROMO_ICON_NAME = "UI_ICO_promo";				// Sprite name for promo staff type icon

	private readonly static Color AVAILABLE_STAFF_COLOR = new Color(0, 1, 0);		// The color of the text when staff are still available
	private readonly static Color NO_AVAILABLE_STAFF_COLOR = new Color(1, 0, 0);	// The color of the text when no staff are available
	#endregion

	// FIELDS //
	
	#region Serialized fields
	[Tooltip( "List of staff to assign" )]
	public VirtualScrollList m_TaskAssigmentMenuScrollList;

	[Tooltip( "Visual representation of a staff" )]
	public RData m_TaskAssigmentMenuItemRData;

	[Tooltip( "The part of the menu where players can hire staff" )]
	public GameObject m_HireMenuGO;

	[Tooltip( "The part of the menu where players can buy new staff" )]
	public GameObject m_LockedMenuGO;

	[Tooltip( "Left scroll arrow from scroll list" )]
	public GameObject m_LeftArrow;

	[Tooltip( "Right scroll arrow from scroll list" )]
	public GameObject m_RightArrow;

	public Text m_LockedLevelText;
	public ImageIgloo m_JobIcon;
	public Text m_JobNameText;
	public Text m_AvailableCountText;
	public Text m_HireCostText;
	public Text m_HireNewLabel;
	public Transform m_HireCostCurrencyContainer;
	#endregion

	#region Non serialized fields
	private IVirtualScrollerController mScrollListScroller;					// Scroll List Controller
	private GameObject mHireCostCurrency;
	private VirtualScrollListEnum.EScrollTo mCachedScrollTo;				// Keeps the state of the scroll previously so we can tell if it has changed at this frame
	/// <summary>
	/// Stays false when the list fits without scrolling, so Update never touches the uninitialized
	/// scroller.
	/// </summary>
	private bool mShouldTriggerArrow;										// True once scroll list is initialized
	#endregion
	
	// PROPERTIES //
	
	#region Accessors and Mutators
	/// <summary>
	/// Gets the controller.
	/// </summary>
	/// <value>The controller.</value>
	private TaskAssigmentMenuHUDController Controller
	{
		get { return ( TaskAssigmentMenuHUDController )mController; }
	}
	#endregion
	
	// METHODS //
	
	#region Dispatch handler methods
	/// <summary>
	/// Raises the on hire button clicked event.
	/// </summary>
	public void OnHireButtonClicked()
	{
		// Hire a new staff
		Controller.HireStaff();
	}
	#endregion
	
	#region UI update methods
	/// <summary>
	/// Updates the staff infos.
	/// </summary>
	private void UpdateStaffInfos()
	{
		// Retrieve the task
		int taskId = ( byte )Controller.Model.Data.TaskType;
		List<StaffTask> tasks = MonoSingleton<TemplateManager>.Instance.GetTemplateList<StaffTask>();
		StaffTask task = tasks.Find( x => x.referenceId == taskId );

		// Set the job name
		m_JobNameText.text = mLocalizer.GetStringOrElse( task.nameLocalizationId );

		// Set the proper staff icon
		switch( Controller.Model.SelectedStaffType )
		{
			case EStaffs.Maintenance:
				m_JobIcon.SpriteName = MAINTENANCE_ICON_NAME;
				break;

			case EStaffs.Security:
				m_JobIcon.SpriteName = SECURITY_ICON_NAME;
				break;

			case EStaffs.Promo:
				m_JobIcon.SpriteName = PROMO_ICON_NAME;
				break;
		}

		// Set the available staff count
		int availableCount = Controller.Model.AvailableStaffCount - Controller.Model.OwnedStaffCount;
		m_AvailableCountText.color = ( availableCount <= 0 ) ? NO_AVAILABLE_STAFF_COLOR : AVAILABLE_STAFF_COLOR;
		m_AvailableCountText.text = LocalizationUtil.ReplaceStringInString( EUiStringId.GetString( EUiStringId.Task_Assignement_Menu_Staff_Available ),LocalizationUtil.Format( availableCount ) );
	}

	/// <summary>
	/// Updates the side menu.
	/// </summary>
	private void UpdateSideMenu()
	{
		TaskAssigmentMenuHudModel model = Controller.Model;
		int maxStaffCount = model.AvailableStaffCount;
		List<AbstractStaffController> staffs = model.OwnedStaffList;

		// Check if we can hire more staff
		if( staffs.Count < maxStaffCount )
		{
			m_HireMenuGO.SetActive( true );
			m_LockedMenuGO.SetActive( false );

			// Set the hire cost
			m_HireCostText.text = model.GetStaffHiringCost.ToString();

			// Set the hire cost currency icon
			if( mHireCostCurrency != null )
			{
				// The old currency icon is removed so repeated updates do not stack icons.
				mHireCostCurrency.Destroy();
			}
			mHireCostCurrency = GameObject.Instantiate( MonoSingleton<ResourceModule>.Instance.Ui.GetCurrencyIconRData( model.GetStaffHiringCurrencyType ).target ) as GameObject;
			mHireCostCurrency.transform.SetParent( m_HireCostCurrencyContainer, false );
		}
		else
		{
			m_HireMenuGO.SetActive( false );

			// Get the list of requirements
			List<com.garrarel.conman.inventory.staff.StaffSlot> staffSlotList = Controller.Model.StaffHiringRequirementList;

			// Iterate on levels
			for( int j = 0, k = staffSlotList.Count; j < k; j++ )
			{
				int level = staffSlotList[j].requiredLevel;
				if( MonoSingleton<InventoryModule>.Instance.UserLevel < level )
				{
					m_LockedMenuGO.SetActive( true );
					m_LockedLevelText.text = LocalizationUtil.ReplaceStringInString( EUiStringId.GetString( EUiStringId.General_Unlock_Requirement_Level_Label ),LocalizationUtil.Format( level ) );
					break;
				}
			}
		}
	}
	#endregion

	#region Populate scroll list
	/// <summary>
	/// Preloads the scroll list element and populate.
	/// </summary>
	/// <returns>The scroll list element and populate.</returns>
	private System.Collections.IEnumerator PreloadScrollListElementAndPopulate()
	{
		VirtualScrollList scrollList = m_TaskAssigmentMenuScrollList;
		
		// Preload the item
		List<RData> rDataList = new List<RData>();
		rDataList.Add( m_TaskAssigmentMenuItemRData );
		yield return scrollList.PreloadRData( rDataList );
		
		// Populates the catalog
		PopulateScrollList();
	}

	/// <summary>
	/// Populates the scroll list.
	/// </summary>
	private void PopulateScrollList()
	{
		TaskAssigmentMenuHudModel model = Controller.Model;

		// Remove all previous staff buttons
		while(m_TaskAssigmentMenuScrollList.Count > 0)
		{
			m_TaskAssigmentMenuScrollList.RemoveItemAt(0);
		}

		// Get all staff controller
		List<AbstractStaffController> staffs = model.OwnedStaffList;

		// Sort staff by their status, first the ones that are not busy
		List<AbstractStaffController> idleStaffList = staffs.FindAll(staffController => staffController.TaskSystem.AssignedTask == null);
		List<AbstractStaffController> busyStaffList = staffs.Except(idleStaffList).ToList();

		// Sort busy staff by soonest to finish task
		busyStaffList.Sort((x, y)=>{
			return x.TaskSystem.SimpleTimer.TimeLeft.CompareTo(y.TaskSystem.SimpleTimer.TimeLeft);
		});

		// Then separate non permanent staff from permanent staff
		List<AbstractStaffController> permanentStaffs = idleStaffList.FindAll(staffController => staffController.Properties.IsPermanent);
		List<AbstractStaffController> notpermanentStaffs = idleStaffList.Except(permanentStaffs).ToList();

		// And sort non permanent staff by amount of task they can still do
		notpermanentStaffs.Sort((x,y)=>{
			return x.Properties.RemainingTaskCount.CompareTo( y.Properties.RemainingTaskCount );
		});

		// We display by arranging in this order : first permanent staff, then non permanent and busy staff
		List<AbstractStaffController> combinedStaffsFirstRow = permanentStaffs.Concat( notpermanentStaffs ).ToList();

		// And finally we concat with busy staff
		List<AbstractStaffController> combinedStaffs = combinedStaffsFirstRow.Concat( busyStaffList ).ToList();

		// Iterate on all staff
		for(int i = 0; i < combinedStaffs.Count; i++)
		{
			// Retrieve a controller
			AbstractStaffController controller = combinedStaffs[i];

			// Check if the staff has still some task remaining
			if( !controller.Properties.IsPermanent && controller.Properties.RemainingTaskCount <= 0 )
			{
				// Skip this staff
				continue;
			}

			// Retrieve its icon
			RData rdata = MonoSingleton<ResourceModule>.Instance.Staff.GetIconRData( controller.Properties.Type, controller.Properties.ReferenceString );

			// Instantiate and show entry
			TaskAssigmentMenuScrollEntryData data = new TaskAssigmentMenuScrollEntryData( new TaskAssigmentMenuButtonData( controller, rdata ) );
			TaskAssigmentMenuScrollEntry entry = new TaskAssigmentMenuScrollEntry( m_TaskAssigmentMenuItemRData, data, OnStaffButtonSelected, OnStaffContractEnded );

			// Add the entry to the scroll list
			m_TaskAssigmentMenuScrollList.AddItem( entry );
		}

		// Check if its worth the while to scroll
		if( m_TaskAssigmentMenuScrollList.Count <= 3 )
		{
			// Disable horizontal scroll and hide the side arrows in case they were on already
			m_TaskAssigmentMenuScrollList.GetListComponent<MomentumDragBehaviour>().Enabled = false;
			m_RightArrow.SetActive( false );
			m_LeftArrow.SetActive( false );
		}
		else
		{
			// Enable horizontal scroll
			m_TaskAssigmentMenuScrollList.GetListComponent<MomentumDragBehaviour>().Enabled = true;

			// Retrieve a reference to the scroll list controller
			if( mScrollListScroller == null )
			{
				mScrollListScroller = m_TaskAssigmentMenuScrollList.GetListComponent<IVirtualScrollerController>();
			}

			// Our scroll list is up and running
			mShouldTriggerArrow = true;
		}
	}
	#endregion

	#region Unity engine callbacks
	/// <summary>
	/// Update is called once per frame.
	/// </summary>
	private void Update()
	{
		// Check if we can update the arrows
		if( !mShouldTriggerArrow )
		{
			return;
		}

		// Check if the scroll anchor is new
		if( mCachedScrollTo == mScrollListScroller.CurrentScrollAnchor )
		{
			return;
		}

		// Disable arrow if anchor corresponds
		switch( mScrollListScroller.CurrentScrollAnchor )
		{
			case VirtualScrollListEnum.EScrollTo.Left:
				m_LeftArrow.SetActive( false );
				break;
			case VirtualScrollListEnum.EScrollTo.Right:
				m_RightArrow.SetActive( false );
				break;
			default:
				m_LeftArrow.SetActive( true );
				m_RightArrow.SetActive( true );
				break;
		}
		// Keep it as cache for next update
		mCachedScrollTo = mScrollListScroller.CurrentScrollAnchor;
	}
	#endregion
	
	#region Listener methods
	/// <summary>
	/// Raises the staff button selected event.
	/// </summary>
	/// <param name="aButton">A button.</param>
	private void OnStaffButtonSelected( TaskAssigmentMenuButton aButton )
	{
		// Assigns staff to the current task
		Controller.AssignStaffToTask( aButton.StaffData.Properties.Id );
	}

	/// <summary>
	/// Raises the staff contract ended event.
	/// </summary>
	/// <param name="aEntry">A entry.</param>
	private void OnStaffContractEnded( TaskAssigmentMenuScrollEntry aEntry )
	{
		// Remove this staff from the scroll list
		m_TaskAssigmentMenuScrollList.RemoveItem( aEntry );
	}

	/// <summary>
	/// Destroy this instance.
	/// </summary>
	protected override void Destroy()
	{
		if( MonoSingleton<InputManager>.IsInstantiated )
		{
			MonoSingleton<InputManager>.Instance.OnUp -= HandleOnClickReleased;
		}
	}
	#endregion
	
	#region Initialize and localize
	/// <summary>
	/// Shows the value.
	/// </summary>
	/// <param name="aModel">A model.</param>
	public override void OnModelInitialized( BaseModel aModel )
	{
		// Any release outside the GUI closes the menu; Destroy unsubscribes in case the menu
		// closes by another route.
		MonoSingleton<InputManager>.Instance.OnUp += HandleOnClickReleased;

		// Update the UI visuals
		UpdateSideMenu();
		UpdateStaffInfos();
	}

	/// <summary>
	/// Shows the value.
	/// </summary>
	/// <param name="aModel">A model.</param>
	public override void OnModelReady( BaseModel aModel )
	{
	}

	/// <summary>
	/// Handles the model update.
	/// </summary>
	/// <param name="aModel">A model.</param>
	public override void OnModelUpdated( BaseModel aModel )
	{
		// Bulletproof
		StopCoroutine( PreloadScrollListElementAndPopulate() );
		StartCoroutine( PreloadScrollListElementAndPopulate() );

		// Update the UI visuals
		UpdateSideMenu();
		UpdateStaffInfos();
	}

	/// <summary>
	/// Localize this instance.
	/// </summary>
	protected override void Localize()
	{
		m_HireNewLabel.text = EUiStringId.GetString( EUiStringId.Task_Assignement_Menu_Hire_New );
	}

	/// <summary>
	/// Raises the start event.
	/// </summary>
	protected override void OnStart()
	{
	}
	#endregion

	#region OnBackButton
	public override bool ExecuteBackButton()
	{
		HUDManager.Instance.HideHud( EScreen.HudAssigmentTaskMenu );
		return true;
	}
	#endregion

	#region Close on click released (OVERLOAD)

	/// <summary>
	/// Static so that the same delegate is removed on both the release path and the Destroy path.
	/// </summary>
	static void HandleOnClickReleased( TouchInfo aTouchInfo )
	{
		if( aTouchInfo.m_IsOverGUI )
		{
			// If the touch is over the GUI, do not close screen
			return;
		}

		// Remove closing behaviours
		MonoSingleton<InputManager>.Instance.OnUp -= HandleOnClickReleased;

		// Close menu
		MonoSingleton<HUDManager>.Instance.RemoveHud( EScreen.HudAssigmentTaskMenu );
	}


	#endregion
}
