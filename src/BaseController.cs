using UnityEngine;
using BelmeZa;

/// <summary>
/// Logic side of a screen: the UIScreen the screen manager shows, with its view and model on the
/// same game object.
/// Awake: the view is found and linked to this controller, then OnAwake. InitInfos (from ShowScreen) may come next.
/// Start: CreateModel, InitializeModel (the model is initialized and handed to the view, whose
/// RegisterEvents may listen to it), the view is initialized, OnStart, then the model fetches its
/// data and OnModelReady follows. A screen without a model gets OnModelReady at once.
/// </summary>
public abstract class BaseController : UIScreen
{
	protected BaseModel mModel;

	protected BaseView mView;

	/// <summary>
	/// What the screen was shown with (ShowScreen's init infos).
	/// </summary>
	protected object mScreenData;

	private bool mIsStarted;

	#region Unity

	protected void Awake()
	{
		mView = GetComponent<BaseView>();
		// The view knows its controller at once: a screen's loaded callback may drive it before Start.
		if (mView != null)
		{
			mView.LinkController(this);
		}
		OnAwake();
	}

	protected void Start()
	{
		mIsStarted = true;

		CreateModel();
		InitializeModel();

		if (mView != null)
		{
			mView.InitializeView(this);
		}

		OnStart();

		if (mModel != null)
		{
			mModel.ModelReady += OnModelReady;
		}

		if (mModel != null)
		{
			mModel.FetchRequiredData();
		}
		else
		{
			OnModelReady();
		}
	}

	protected void OnDestroy()
	{
		// A screen destroyed before it started has created nothing to release.
		if (mIsStarted)
		{
			Destroy();
		}
		base.OnDestroy();
	}

	#endregion

	public override void InitInfos(object aInfos)
	{
		mScreenData = aInfos;
	}

	protected abstract void Destroy();

	protected virtual void OnAwake()
	{
	}

	protected virtual void OnStart()
	{
	}

	/// <summary>
	/// The default screen has no model; screens with one add it here (AddModel).
	/// </summary>
	protected virtual void CreateModel()
	{
	}

	protected virtual void InitializeModel()
	{
		if (mModel == null)
		{
			if (mView != null)
			{
				mView.OnModelInitialized(null);
			}
			return;
		}

		mModel.ModelUpdated += OnModelUpdated;
		mModel.Initialize();

		if (mView != null)
		{
			mView.OnModelInitialized(mModel);
		}
	}

	protected virtual void OnModelReady()
	{
		if (mView != null)
		{
			mView.OnModelReady(mModel);
		}
	}

	protected virtual void OnModelUpdated()
	{
		if (mView != null)
		{
			mView.OnModelUpdated(mModel);
		}
	}

	protected T AddModel<T>() where T : BaseModel
	{
		T lModel = gameObject.AddComponent<T>();
		mModel = lModel;
		return lModel;
	}

	/// <summary>
	/// Hides this screen through the screen manager (its outro plays, then it is destroyed).
	/// </summary>
	public void HideScreen()
	{
		if (ScreenManager.IsInstantiated && ScreenManager.Instance.ContainsScreen(this))
		{
			ConManScreenManager.Instance.HideScreen(this);
		}
	}

	/// <summary>
	/// Asked by the screen manager for the current screen when nothing else took the back button.
	/// Returns true when the press was used.
	/// </summary>
	public virtual bool ExecuteBackAction()
	{
		return false;
	}
}

/// <summary>
/// A controller that knows the type of its view.
/// </summary>
public abstract class BaseController<TView> : BaseController where TView : BaseView
{
	public TView View
	{
		get { return mView as TView; }
	}
}

/// <summary>
/// A controller whose model is a TModel, added by the default CreateModel.
/// </summary>
public abstract class BaseController<TModel, TView> : BaseController<TView>
	where TModel : BaseModel
	where TView : BaseView
{
	public TModel Model
	{
		get { return mModel as TModel; }
	}

	protected override void CreateModel()
	{
		AddModel<TModel>();
	}
}
