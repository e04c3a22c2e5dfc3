using UnityEngine;

using DG.Tweening;
using BelmeZa;

using allalor.conman.input;

using com.garrarel.conman.inventory.staff;
using com.garrarel.conman.inventory;
using com.garrarel.conman.inventory.staff.task;

/// <summary>
/// Controller for the assignment menu. It dispatches the chosen staff to the task target, hires
/// staff, and closes the menu when the target vanishes.
/// </summary>
[RequireComponent( typeof( TaskAssigmentMenuHUDView ) )]
public class TaskAssigmentMenuHUDController : BaseController<TaskAssigmentMenuHudModel, TaskAssigmentMenuHUDView>, IUpdatable
{
	/// <summary>
	/// Players at or below this level only get the information HUD; the camera does not move.
	/// </summary>
	private const int TUTORIAL_LEVEL_NO_TASK_ASSIGNMENT = 3;	// Highest user level without task assignment

	private InventoryModule Inventory;

	/// <summary>
	/// The data the menu was opened with (a TaskAssigmentMenuData).
	/// </summary>
	public object ScreenData { get { return mScreenData; } }
	// CONTROLLER METHODS //

	#region Private methods
	/// <summary>
	/// Assigns a staff to the model task of the model.
	/// </summary>
	/// <param name="aStaffId">Staff identifier.</param>
	public void AssignStaffToTask( int aStaffId )
	{
		// Retrieve staff data
		AbstractStaffController staff = CrowdComponent.Instance.GetStaffById( aStaffId );

		// Check if the staff already has a task
		if( staff.TaskSystem.AssignedTask == null )
		{
			// Depending on the task
			switch( Model.Data.TaskType )
			{
				// Each target cast assumes that the task type matches the target's class and that
				// the staff is maintenance; otherwise the as-cast gives null and the call throws.
				case ETasks.EmptyGarbageBinLevel1:
				case ETasks.EmptyGarbageBinLevel2:
				case ETasks.EmptyGarbageBinLevel3:
					(Model.Data.Target as GarbageBin).GetCleaned( staff as MaintenanceStaffController );
					break;

				case ETasks.CleaningVomit:
					( Model.Data.Target as VomitController ).GetVomitCleaned( staff as MaintenanceStaffController );
					break;

				case ETasks.CleaningToiletLevel1:
				case ETasks.CleaningToiletLevel2:
				case ETasks.CleaningToiletLevel3:
				case ETasks.ExorciseFlushtergeist:
					(Model.Data.Target as ToiletController).GetCleaned( staff as MaintenanceStaffController );
					break;

				case ETasks.ChaseAttendant:
					staff.TryToAssignTask( ETasks.ChaseAttendant, Model.Data.Target );
					break;

				// The menu closes first, and the assignment waits for the event's callback, which
				// supplies the VIP target. Because of the early return, the generic camera code
				// below is skipped.
				case ETasks.EscortSurpriseVip:
					HUDManager.Instance.RemoveHud( EScreen.HudAssigmentTaskMenu );
					GameEvent7 gameEvent = MonoSingleton<GameEventModule>.Instance.GetFirstGameEvent<GameEvent7>();
					gameEvent.AssignSecurityStaff(() => {
						Model.Data.Target = gameEvent.SurpriseVip;
						staff.TryToAssignTask( ETasks.EscortSurpriseVip, gameEvent.SurpriseVip );
						staff.DisplayStaffInformationHUD();
						CameraUtil.StartFollowing( Model.Data.Target.TargetTransform );
					});
				return;
			}
		}

		// This point is also reached when the staff is already busy, so that case just shows their
		// information without reassigning.
		HUDManager.Instance.RemoveHud( EScreen.HudAssigmentTaskMenu );

		// Display the staff information
		staff.DisplayStaffInformationHUD();

		// Only move the camera for levels that allow task assignement
		if( MonoSingleton<InventoryModule>.Instance.UserLevel <= TUTORIAL_LEVEL_NO_TASK_ASSIGNMENT )
		{
			return;
		}
		switch( Model.Data.TaskType )
		{
			case ETasks.ChaseAttendant:
				CameraUtil.StartFollowing( Model.Data.Target.TargetTransform );
				break;
			default:
				CameraUtil.TravelToPosition( Model.Data.Target.TargetTransform.position );
				break;
		}
	}
	#endregion

	#region Public methods
	/// <summary>
	/// Hires a new staff.
	/// </summary>
	public void HireStaff()
	{
		// Check if we have enough money
		Currency softCurrency = Inventory.GetCurrency( Model.GetStaffHiringCurrencyType );
		// Money is checked before the slot, so a full roster with enough money does nothing
		// silently, while a lack of money always shows the popup.
		int cost = Model.GetStaffHiringCost;
		if( cost <= softCurrency.Quantity )
		{
			// Check if staff can be hired at all
			if( Model.AvailableStaffCount < 1 )
			{
				return;
			}

			switch( Model.Data.StaffType )
			{
				case EStaffs.Maintenance:
					// The inventory calls AssignStaffToTask back with the new staff's id, so
					// hiring also puts the new hire straight onto this task.
					Inventory.AddMaintenanceStaff( AssignStaffToTask );
					break;

				case EStaffs.Security:
					Inventory.AddSecurityStaff( AssignStaffToTask );
					break;

				case EStaffs.Promo:
					Inventory.AddPromoStaff( AssignStaffToTask );
					break;
			}

			// Substract the cost
			softCurrency.Substract( cost );

			// Track substraction of money
			MonoSingleton<FacebookModule>.Instance.TrackSoftCurrencySpent( cost, "HireStaff" );

			// Play sound
			ConManAudioManager.Instance.PlaySFX( "sfx_inGame_hireStaff" );
		}
		else
		{
			// Passes the shortfall; for example, cost 500 with 320 owned asks for 180.
			PopupManager.Instance.ShowNotEnoughCurrencyPopup( ECurrencyType.Soft, cost - softCurrency.Quantity );
		}
	}
	#endregion

	#region Abstract implementations
	/// <summary>
	/// The model data comes from the screen data, and the view is initialized only after
	/// Model.Initialize.
	/// </summary>
	protected override void InitializeModel()
	{
		// Retrieve a reference to the InventoryModule
		Inventory = MonoSingleton<InventoryModule>.Instance;

		// Add listener
		mModel.ModelUpdated += OnModelUpdated;

		// Prepare the model
		Model.Data = (TaskAssigmentMenuData)mScreenData;
		Model.Initialize();

		// Notify the view
		View.OnModelInitialized( Model );

		// Reset the description screens
		HUDManager.Instance.HideHud( EScreen.HudSuperfanDescription );
		HUDManager.Instance.HideHud( EScreen.HudEventNpcDescription );

		// Only task types with a world target that can disappear are watched each frame; the VIP
		// escort is not.
		switch( Model.Data.TaskType )
		{
			case ETasks.EmptyGarbageBinLevel1:
			case ETasks.EmptyGarbageBinLevel2:
			case ETasks.EmptyGarbageBinLevel3:
			case ETasks.CleaningToiletLevel1:
			case ETasks.CleaningToiletLevel2:
			case ETasks.CleaningToiletLevel3:
			case ETasks.CleaningVomit:
			case ETasks.ExorciseFlushtergeist:
			case ETasks.ChaseAttendant:
				{
					// Register in update manager to hide menu if target no longer exist
					UpdateManager.Instance.Register( this );
				}
				break;
		}
	}

	protected override void Destroy()
	{
		if( UpdateManager.IsInstantiated )
		{
			UpdateManager.Instance.Unregister( this );
		}
	}

	/// <summary>
	/// Runs per frame while registered. It closes the menu once the target is gone or the vomit has
	/// reached the Out state.
	/// </summary>
	public void OnUpdate()
	{
		if( Model.Data.Target == null || ( Model.Data.TaskType == ETasks.CleaningVomit && ( Model.Data.Target as VomitController ).State == VomitController.EState.Out ) )
		{
			// Close the task menu
			HUDManager.Instance.RemoveHud( EScreen.HudAssigmentTaskMenu );
		}
	}
	#endregion
}
