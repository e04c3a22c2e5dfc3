/*
 * Controls the task-target interaction HUD. It passes the screen data to the model, closes the HUD
 * when the player presses outside it, and raises events for a confirmed rush or a closed menu.
 * Close is the single exit path that drops the input subscription and removes both staff HUDs.
 */
using allalor.conman.input;
using BelmeZa;

public class TaskTargetInteractionHUDController : BaseController<TaskTargetInteractionHUDModel, TaskTargetInteractionHUDView>
{
    public event System.Action InteractionMenuClosed;
    public event System.Action TaskRushConfirmed;

    private void RaiseInteractionMenuClosed()
    {
        if (InteractionMenuClosed != null)
        {
            InteractionMenuClosed();
        }
    }

    private void RaiseRushTask()
    {
        if (TaskRushConfirmed != null)
        {
            TaskRushConfirmed();
        }
    }

    /// <summary>
    /// The input subscription is made here and released only in Close. Data comes from mScreenData
    /// through an `as` cast, so a different data type leaves it null.
    /// </summary>
    protected override void InitializeModel()
    {
        InputManager.Instance.OnDown += HandleClickDown;

        Model.ModelUpdated += OnModelUpdated;
        Model.Data = mScreenData as TaskTargetInteractionHUDData;
        Model.Initialize();

        View.OnModelInitialized(Model);
    }

    protected override void Destroy()
    {
    }

    public void Close()
    {
        InputManager.Instance.OnDown -= HandleClickDown;
        RaiseInteractionMenuClosed();
		HUDManager.Instance.RemoveHud(EScreen.HudStaffInformation);
		HUDManager.Instance.RemoveHud(EScreen.HudStaffInteraction);
    }

    /// <summary>
    /// Listeners get TaskRushConfirmed before the menu-closed event raised by Close.
    /// </summary>
    public void RushTaskConfirmed()
    {
        RaiseRushTask();
        Close();
    }

    /// <summary>
    /// Closes on any press outside the GUI, and on GUI presses whose hit object has no
    /// TaskTargetInteractionHUDController among its parents. Presses inside this HUD keep it open.
    /// </summary>
    private void HandleClickDown(TouchInfo aToucheInfo)
    {
        if (!aToucheInfo.m_IsOverGUI)
        {
            Close();
        }
        else if (aToucheInfo.m_UIHit.GetComponentInParent<TaskTargetInteractionHUDController>() == null)
        {
            Close();
        }
        
    }
}
