/*
 * Drives a vomit puddle through the Loading, In, Loop or AssignedStaff, and Out states on each
 * UpdateManager tick, timed by convention time. Start adds a notification and registers. Once the
 * movie clip exists, the in animation plays while the clip scales up, and its completion moves the
 * puddle to Loop, or to AssignedStaff if staff is already assigned. In Loop the puddle cleans
 * itself when SelfCleaningTime runs out; otherwise GetVomitCleaned assigns a staff task, and
 * OnMaintenanceDone raises VomitCleaned. Both endings play the out animation, which destroys the
 * object when it finishes.
 */
using System;
using com.garrarel.conman.inventory.staff.task;
using BelmeZa;
using allalor.conman.input;
using UnityEngine;

public class VomitController : MonoBehaviour, ITaskTarget, IUpdatable
{
	/// <summary>
	/// Scale the clip grows toward during the In state.
	/// </summary>
	private static readonly Vector3 TargetScale = Vector3.one * 4f;
	#region Events
	public event Action<VomitController> VomitCleaned;
	public event Action<VomitController> VomitSelfCleaned;
    #endregion
    
    private BelmeZa.RuntimeMovieClip mRuntimeMovieClip;

    /// <summary>
    /// Amount of convention DeltaTime to wait in the In state before scaling begins.
    /// </summary>
    private float mScaleInDelay = 1f;
    
	private ClickDetector mClickDetector;
    //references
    private ConventionNotificationInfo Notification;
    //called from booth to check whether the assignment menu may be displayed
    public Func<VomitController, bool> OnOpenAssignmentMenu;
    /// <summary>
    /// Its DeltaTime drives the scale delay, the scaling and the self-cleaning countdown.
    /// </summary>
    private TimeContext mTimeContext;

    #region ITaskTarget
    public event Action<ITaskTarget> ClickedAsTaskTarget;
    public int UniqueId;
    public Transform m_BubbleContainer;

    public Transform TimerContainer
    {
        get { return m_BubbleContainer; }
        set {}
    }

    public bool IsTaskTarget { get; set; }

    public Transform TargetTransform
    {
        get { return transform; }
        set {}
    }

    public float TaskDurationMultiplier
    {
        get { return 1f; }
    }
    #endregion
    /// <summary>
    /// Counts down only in the Loop state, so it stops once staff is assigned.
    /// </summary>
    public float SelfCleaningTime;
    public int CleanUpTaskID;

    public StaffTask Task { get; private set; }

    public EState State { get; private set; }

    public enum EState
    {
        None = 0,
        Loading = 1,
        In = 2,
        Loop = 3,
        AssignedStaff = 4,
        Out = 5,
    }

    // Use this for initialization
    void Start()
    {
	    mRuntimeMovieClip = GetComponentInChildren<BelmeZa.RuntimeMovieClip>();
	    mClickDetector = GetComponent<ClickDetector>();

	    mTimeContext =
		   MonoSingleton<TimeModule>.Instance.GetTimeContext(ETimeContext.Convention);
        
	    HookClickDetector();
	    State = EState.Loading;
	    
	    Notification = new ConventionNotificationInfo(OnNotificationClicked);
	    
	    Notification.SetNotificationAlert(gameObject);
	    
	    MonoSingleton<ConventionNotificationManager>.Instance.AddNotification(Notification);
	    
	    MonoSingleton<UpdateManager>.Instance.Register(this);
    }

    public void OnUpdate() 
    {
	    switch (State)
        {
            case EState.Loading :
				// Polls on each update until the movie clip exists and is created, and only then
				// starts the in animation.
				if(mRuntimeMovieClip == null)
					mRuntimeMovieClip = GetComponentInChildren<BelmeZa.RuntimeMovieClip>();
				else if(mRuntimeMovieClip.isCreated)
				{
					mRuntimeMovieClip.GotoAndPlay("in", 1.0f, -1.0f, 1);
					mRuntimeMovieClip.Completed += OnInAnimationComplete;

                    State = EState.In;
				}
			    break;
            case EState.In:
				// scale
			    if (mScaleInDelay > 0f)
			    {
				    mScaleInDelay -= mTimeContext.DeltaTime;
			    }
			    else
			    {
				    // Lerping by 5 times DeltaTime closes that fraction of the remaining gap each
				    // update: at DeltaTime 0.02 it moves 10% of the way to scale 4.
				    mRuntimeMovieClip.transform.localScale = Vector3.Lerp(mRuntimeMovieClip.transform.localScale,
					    TargetScale, 5f * mTimeContext.DeltaTime);
        
			    }
				break;
            case EState.Loop:
				// AssignedStaff has no branch, so the timer stops once a staff member is assigned.
				SelfCleaningTime -= mTimeContext.DeltaTime;
				if(SelfCleaningTime <= 0f)
				{
					RemoveNotification();

					State = EState.Out;
                }
				break;
            case EState.Out:
				// Unregistering in the same update limits the self-cleaned event and the out
				// animation to one run.
				MonoSingleton<UpdateManager>.Instance.Unregister(this);
				
				if(VomitSelfCleaned != null)
					VomitSelfCleaned(this);
				
				PlayOutAnimation();
				break;
        }
    }

    private void RemoveNotification()
    {
	    if (Notification == null)
	    {
		    return;
	    }
	    MonoSingleton<ConventionNotificationManager>.Instance.RemoveNotification(Notification);
	    Notification = null;
    }

    private void OnDestroy()
    {
	    if (MonoSingleton<UpdateManager>.IsInstantiated)
	    {
		    MonoSingleton<UpdateManager>.Instance.Unregister(this);
	    }
	    UnhookClickDetector();
    }

    void OnInAnimationComplete(BelmeZa.MovieClipSkeleton aSkeleton)
	{
		mRuntimeMovieClip.Completed -= OnInAnimationComplete;
		
		mRuntimeMovieClip.GotoAndPlay("loop", 0f, -1.0f, -1, true);
        // Staff assigned during Loading or In leads straight to AssignedStaff and skips Loop.
        State = IsTaskTarget ? EState.AssignedStaff : EState.Loop;
	}

    public void PlayOutAnimation()
	{
		mRuntimeMovieClip.GotoAndPlay("out", 0f, -1.0f, 1, true);
		// The completion handler destroys the puddle once the out animation ends.
		mRuntimeMovieClip.Completed += OnOutAnimationCompleted;
	}

	void OnOutAnimationCompleted(BelmeZa.MovieClipSkeleton aSkeleton)
	{
		mRuntimeMovieClip.Completed -= OnOutAnimationCompleted;
		Destroy(gameObject);
	}
	    
    #region Clickable implementation
    private void HookClickDetector()
    {
        mClickDetector.OnTouchUpDetection += OnClicked;
    }

    private void UnhookClickDetector()
    {
        mClickDetector.OnTouchUpDetection -= OnClicked;
    }
    #endregion
    
    #region Behaviour
    private void OnClicked(TouchInfo aTouchInfo)
    {
        OnNotificationClicked();
    }
    
    private void OnNotificationClicked()
    {
        // Taps after the puddle has started leaving are ignored.
        if (State == EState.Out)
        {
            return;
        }
        
        if(IsTaskTarget)
        {	
	        if (ClickedAsTaskTarget != null)
	        {
		        ClickedAsTaskTarget(this);
	        }
        }
		else
        {
			bool canAssignMenu = true;
			// A callback supplied by the booth can veto the menu; without one, the menu opens.
			if (OnOpenAssignmentMenu != null)
			{
				canAssignMenu = OnOpenAssignmentMenu(this);
			}
            
            if(canAssignMenu)
            {
                MonoSingleton<HUDManager>.Instance.DisplayHud(EScreen.HudAssigmentTaskMenu
	                , OnTaskMenuHUDDisplayed);
			    CameraUtil.TravelToPosition(gameObject.transform.position);
            }
        }
    }
    
    private void OnTaskMenuHUDDisplayed(BelmeZa.UIScreen aScreen)
    {
	    ((TaskAssigmentMenuHUDController) aScreen).InitInfos(new TaskAssigmentMenuData(ETasks.CleaningVomit, EStaffs.Maintenance, this));
    }
    #endregion


	public void OnMaintenanceDone()
	{
		IsTaskTarget = false;	
        
        if(VomitCleaned != null)
		    VomitCleaned(this);
        
		// Plays the out animation directly; State is not set to Out, so OnUpdate takes no further
		// action.
		PlayOutAnimation();
		
		CrowdComponent.Instance.CompleteVomitCleanUp(this);
	}

	public void GetVomitCleaned(MaintenanceStaffController aMaintenanceStaff, StaffTaskData aTask = null)
	{
		// OnMaintenanceDone is passed as the task completion callback.
		aMaintenanceStaff.TryToAssignTask((ETasks)CleanUpTaskID, this, OnMaintenanceDone);

		IsTaskTarget = true;
		// Only Loop switches at once; earlier states pick AssignedStaff when the in animation
		// completes.
		if (State == EState.Loop)
			State = EState.AssignedStaff;
		// Reads the staff member's task after TryToAssignTask has run.
		Task = aMaintenanceStaff.TaskSystem.AssignedTask;

		// A staffed puddle no longer shows its notification.
		RemoveNotification();
	}
}
