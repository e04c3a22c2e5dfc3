using UnityEngine;
using UnityEngine.UI;

using com.garrarel.conman.inventory;
using BelmeZa;

/// <summary>
/// Button for one staff member in the task assignment list; it shows either a job count or a live
/// task timer and tells the list when a contract runs out.
/// </summary>
[RequireComponent(typeof(ButtonIgloo))]
public class TaskAssigmentMenuButton : MonoBehaviour
{
	// FIELDS //

	#region Events
	public System.Action<TaskAssigmentMenuButton> ContractedEnded;		// Called when the staff leaves the company after a succesful task
	public System.Action<TaskAssigmentMenuButton> Clicked;				// Called when the staff is clicked
	#endregion

	#region Serialized fields
	public GameObject m_SelectedBackground;
	public GameObject m_UnselectedBackground;
	public GameObject m_PermanentSilouhette;
	public Transform m_FaceIconContainer;
	public Text m_TaskTimeLeftText;
	public Text m_TaskCountLeftText;
	public Text m_MaxTaskCountText;
	public GameObject m_TaskCountContainer;
	public SliderIgloo m_TaskTimeLeftSlider;
	public GameObject m_RewardIcon;
	public GameObject m_PermanentTaskCountSymbol;
	public GameObject m_NormalTaskCountSymbol;
	#endregion

	#region Private fields
	private AbstractStaffController mStaffData;			// Staff data related to this button
	private ButtonIgloo mButton;						// Button of the gameobject
	private GameObject mFaceIcon;						// Staff face icon loaded in the scene
	private TaskAssigmentMenuButtonData mButtonData;	// Button data model
	#endregion

	// METHODS //

	#region Listener methods
	/// <summary>
	/// Raises the clicked event.
	/// </summary>
	private void RaiseClicked()
	{
		// Invoke the external event if there is one
		if( Clicked != null )
		{
			Clicked( this );
		}
	}
	#endregion

	#region Accessors and mutators
	/// <summary>
	/// Gets the staff data.
	/// </summary>
	/// <value>The staff data.</value>
	public AbstractStaffController StaffData
	{
		get
		{
			return mStaffData;
		}
	}
	#endregion

	#region Unity engine callbacks
	/// <summary>
	/// Awake is called when the script instance is being loaded.
	/// </summary>
	private void Awake()
	{
		// Get references
		mButton = this.GetComponent<ButtonIgloo>();

		// Add the callback
		mButton.onClick.AddListener( OnClick );

		// Add the completed task eventlistener from the inventory module
		InventoryModule inventory = MonoSingleton<InventoryModule>.Instance;
		inventory.TaskCompleted += OnTaskCompleted;
	}

	/// <summary>
	/// Every button hears every completed task, so it filters by reference to its own staff's
	/// assigned task and unsubscribes after the first match, which keeps it from refreshing twice
	/// for one task.
	/// </summary>
	private void OnTaskCompleted( StaffTaskData aTask )
	{
		// Unless the completed task is the one our staff just finished don't do anything
		if( mStaffData == null || aTask != mStaffData.TaskSystem.AssignedTaskData )
		{
			return;
		}

		// mStaffData is checked above, so a button that received TaskCompleted before SetButtonData
		// or after ClearButtonData returns early.
		InventoryModule inventory = MonoSingleton<InventoryModule>.Instance;
		inventory.TaskCompleted -= OnTaskCompleted;

		// Update our button data
		SetButtonData( mButtonData, true );
	}

	/// <summary>
	/// This function is called when the MonoBehaviour will be destroyed.
	/// </summary>
	private void OnDestroy()
	{
		// The inventory singleton may already be destroyed during scene teardown, so its check
		// comes before unsubscribing.
		mButton.onClick.RemoveAllListeners();

		// Remove the completed task eventlistener from the inventory module if it exists
		if( MonoSingleton<InventoryModule>.IsInstantiated )
		{
			InventoryModule inventory = MonoSingleton<InventoryModule>.Instance;
			inventory.TaskCompleted -= OnTaskCompleted;
		}
	}
	#endregion

	#region Button data handling
	/// <summary>
	/// Sets the button data.
	/// </summary>
	/// <param name="aButtonData">A staff data.</param>
	/// <param name="aUpdateFromCompletedTask">Is true if the data is set after completing the staffs task, will end staff's contract at 0 jobs remaining.</param>
	public void SetButtonData( TaskAssigmentMenuButtonData aButtonData, bool aUpdateFromCompletedTask = false )
	{
		// Store button data
		mButtonData = aButtonData;

		// Store values
		mStaffData = aButtonData.StaffData;

		// Listen again for completed tasks, as a previous completed task removed the listener
		if( !aUpdateFromCompletedTask )
		{
			InventoryModule inventory = MonoSingleton<InventoryModule>.Instance;
			inventory.TaskCompleted -= OnTaskCompleted;
			inventory.TaskCompleted += OnTaskCompleted;
		}

		// Reset text
		m_TaskTimeLeftText.text = string.Empty;

		// Destroy the face icon
		if( mFaceIcon != null )
		{
			// Without this, each refresh would stack another face icon in the container.
			mFaceIcon.Destroy();
		}

		// Check if its a permanent staff
		if( mStaffData.Properties.IsPermanent )
		{
			// Activate the permanent staff template
			m_PermanentSilouhette.SetActive( true );
			m_PermanentTaskCountSymbol.SetActive( true );
			m_NormalTaskCountSymbol.SetActive( false );
		}
		// Check if there are no more jobs remaining for this staff
		else if( aUpdateFromCompletedTask && mStaffData.Properties.RemainingTaskCount <= 1 )
		{
			// Invoke the external event
			if( ContractedEnded != null )
			{
				ContractedEnded.Invoke( this );
			}
			return;
		}

		// Check if the gameobject is active
		if( !gameObject.activeInHierarchy )
		{
			// We cant start the update coroutine, return
			return;
		}

		// Update the face icon
		StartCoroutine( LoadFaceIcon( mButtonData.FaceIconRData ) );

		// Update reward icon
		ToggleRewardIcon( mStaffData.RewardSystem.ActiveNotificationBubble != null );

		// Check if the staff has no task assigned
		if( mStaffData.TaskSystem.AssignedTask == null )
		{
			// Activate the job count display and hide the timer bar
			m_TaskTimeLeftSlider.value = 0;
			m_TaskTimeLeftSlider.gameObject.SetActive( false );
			m_TaskCountContainer.SetActive( true );

			// Check if the staff is permanent
			if( mStaffData.Properties.IsPermanent )
			{
				// Toggle objects
				m_TaskCountLeftText.gameObject.SetActive( false );
				m_MaxTaskCountText.gameObject.SetActive( false );
				m_PermanentTaskCountSymbol.SetActive( true );
				m_PermanentSilouhette.SetActive( true );
			}
			else
			{
				// Toggle objects
				m_TaskCountLeftText.gameObject.SetActive( true );
				m_MaxTaskCountText.gameObject.SetActive( true );
				m_PermanentTaskCountSymbol.SetActive( false );
				m_PermanentSilouhette.SetActive( false );

				// Unknown staff types fall through with 0, which would show "/0".
				int initialJobCount = 0;
				switch( mStaffData.Properties.Type )
				{
				case EStaffs.Maintenance:
					initialJobCount = MonoSingleton<InventoryModule>.Instance.MaintenanceStaffConfiguration.initialJobsRemaining;
					break;

				case EStaffs.Security:
					initialJobCount = MonoSingleton<InventoryModule>.Instance.SecurityStaffConfiguration.initialJobsRemaining;
					break;

				case EStaffs.Promo:
					initialJobCount = MonoSingleton<InventoryModule>.Instance.PromoStaffConfiguration.initialJobsRemaining;
					break;
				}

				// Update our job count and max count + '/'
				m_TaskCountLeftText.text = mStaffData.Properties.RemainingTaskCount.ToString();
				// For example, 3 remaining of 5 initial jobs shows "3" and "/5".
				m_MaxTaskCountText.text = "/" + initialJobCount;
			}
		}
		else
		{
			// Activate the timer bar and hide the job count display
			m_TaskTimeLeftSlider.gameObject.SetActive( true );
			m_TaskCountContainer.SetActive( false );
			
			// Start the button update coroutine
			StartCoroutine( UpdateButtonCoroutine() );
		}
	}

	/// <summary>
	/// Updates the button coroutine.
	/// </summary>
	/// <returns>The button coroutine.</returns>
	private System.Collections.IEnumerator UpdateButtonCoroutine()
	{
		// Runs until ClearButtonData stops all coroutines. SetButtonData called twice on a busy
		// staff starts a second loop, which writes the same values.
		while( true )
		{
			// Real time update of the time left
			m_TaskTimeLeftSlider.value = mStaffData.TaskSystem.SimpleTimer.TimeLeft / ( float )mStaffData.TaskSystem.SimpleTimer.InitialTime;
			float TaskTimeLeft = mStaffData.TaskSystem.SimpleTimer.TimeLeft;
			m_TaskTimeLeftText.text = TimeFormatUtil.FormatTimeFromValue( TaskTimeLeft );
			
			yield return null;
		}
	}

	/// <summary>
	/// Clears the button data.
	/// </summary>
	public void ClearButtonData()
	{
		// Reset values
		mStaffData = null;

		// Destroy the face icon
		if( mFaceIcon != null )
		{
			mFaceIcon.Destroy();
		}

		// Deactivate Permanent silouhette
		m_PermanentSilouhette.SetActive( false );

		// Reset events
		Clicked = null;

		// Reset the progress bar
		m_TaskTimeLeftSlider.value = 0;
		m_TaskTimeLeftText.text = string.Empty;

		// Stop coroutines
		StopAllCoroutines();
	}
	#endregion

	#region Dispatch listener
	/// <summary>
	/// Raises the 'On Click' event.
	/// </summary>
	private void OnClick()
	{
		// A global cooldown drops clicks during it, so fast taps cannot assign staff more than
		// once.
		if( GlobalCooldown.IsOnCooldown() )
		{
			return;
		}

		RaiseClicked();
	}
	#endregion

	#region Load face icon
	/// <summary>
	/// After the load completes, mFaceIcon is assigned, so a Destroy issued before the load
	/// finishes misses this icon.
	/// </summary>
	private System.Collections.IEnumerator LoadFaceIcon( RData aFaceIconData )
	{
		// Check if its loaded in memory
		if( !aFaceIconData.IsLoaded )
		{
			// Load the face icon rdata
			yield return aFaceIconData.Load();
		}

		// Instantiate the face icon in the scene
		mFaceIcon = GameObject.Instantiate( aFaceIconData.target ) as GameObject;
		mFaceIcon.transform.SetParent( m_FaceIconContainer, false );
	}
	#endregion

	#region Reward icon		
	/// <summary>
	/// Toggles the reward icon.
	/// </summary>
	/// <param name="aValue">If set to <c>true</c> a value.</param>
	private void ToggleRewardIcon( bool aValue )
	{
		m_RewardIcon.SetActive( aValue );
	}
	#endregion
}
