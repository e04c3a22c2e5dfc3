using UnityEngine;
using BelmeZa;

/// <summary>
/// Display side of a screen, on the same game object as its controller. The controller drives it:
/// InitializeView (Localize, RegisterEvents, OnStart) when the controller starts, then the
/// OnModel* calls. While enabled it is on the screen manager's back button stack; by default the
/// back button goes to the controller's ExecuteBackAction.
/// </summary>
public abstract class BaseView : MonoBehaviour, IBackButtonManagable
{
	protected BaseController mController;

	private bool mIsInitialized;
	private bool mIsBackButtonRegistered;

	protected BaseController Controller
	{
		get { return mController; }
	}

	protected LocalizationDriver mLocalizer
	{
		get { return LocalizationDriver.Instance; }
	}

	/// <summary>
	/// Called by the controller when it wakes.
	/// </summary>
	public void LinkController(BaseController aController)
	{
		mController = aController;
	}

	/// <summary>
	/// Called by the controller when it starts.
	/// </summary>
	public void InitializeView(BaseController aController)
	{
		mController = aController;
		mIsInitialized = true;

		Localize();
		RegisterEvents();
		OnStart();

		RegisterBackButton();
	}

	#region Abstract

	protected abstract void Destroy();

	protected abstract void Localize();

	protected abstract void OnStart();

	public abstract void OnModelInitialized(BaseModel aModel);

	public abstract void OnModelReady(BaseModel aModel);

	public abstract void OnModelUpdated(BaseModel aModel);

	#endregion

	protected virtual void RegisterEvents()
	{
	}

	protected virtual void UnregisterEvents()
	{
	}

	/// <summary>
	/// Returns true when the press was used; false lets it go to the next handler.
	/// </summary>
	public virtual bool ExecuteBackButton()
	{
		return mController != null && mController.ExecuteBackAction();
	}

	#region Back button stack

	protected void OnEnable()
	{
		if (mIsInitialized)
		{
			RegisterBackButton();
		}
	}

	protected void OnDisable()
	{
		UnregisterBackButton();
	}

	private void RegisterBackButton()
	{
		if (!mIsBackButtonRegistered && ScreenManager.IsInstantiated && ConManScreenManager.Instance != null)
		{
			ConManScreenManager.Instance.RegisterBackButton(this);
			mIsBackButtonRegistered = true;
		}
	}

	private void UnregisterBackButton()
	{
		if (mIsBackButtonRegistered && ScreenManager.IsInstantiated && ConManScreenManager.Instance != null)
		{
			ConManScreenManager.Instance.UnregisterBackButton(this);
		}
		mIsBackButtonRegistered = false;
	}

	#endregion

	protected void OnDestroy()
	{
		UnregisterBackButton();

		// A view whose controller never started has nothing to release.
		if (mIsInitialized)
		{
			UnregisterEvents();
			Destroy();
		}
	}
}

/// <summary>
/// A view that knows the type of its controller.
/// </summary>
public abstract class BaseView<T> : BaseView where T : BaseController
{
	protected new T Controller
	{
		get { return mController as T; }
	}
}
