/*
 * Draws the title screen: a progress slider with its percentage, rotating tips, version text and a
 * title matched to the language. It also shows a loading button that bounces when idle and spins
 * when clicked. The view caches TitleModel in OnModelInitialized and subscribes to TipChanged, and
 * each OnModelUpdated copies SmoothLoadingProgress into the slider and label. OnStart starts an
 * endless bounce coroutine; each click resets its idle timer and asks the model for the next spin
 * angle. OnDestroy unsubscribes, unloads the button texture and kills the tweens.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using BelmeZa;
using DG.Tweening;
using Random = UnityEngine.Random;

[RequireComponent(typeof(TitleController))]
public class TitleView : BaseGameView
{
	#region Public Properties

	public Slider LoadingSlider;
	
	public Text PercentageLabel;
	
	public Text TipsLabel;
	
	public Text VersionLabel;

	public GameObject TitleEnglish;

	public GameObject TitleFrench;

	public Button LoadingButton;

	public RawImage ButtonImage;

	#region Debug

	public ButtonIgloo ShowSaveStatesButton;

	#endregion
	#endregion
	
	#region Constants
	
	private const string PercentageFormat = "{0:0}%";
	
	
	#endregion
	
	#region Private Properties
	
	private TitleModel mModel;

	private IEnumerator mButtonBounceCoroutine;

	private float mTargetIdleTime = 2f;

	private float mElapsedIdleTime;

	private Tweener mCurrentTweener;

	private Tweener mRotationTweener;

	#endregion
	
	#region Unity behaviour

	protected void OnDestroy()
	{
		base.OnDestroy();

		this.mModel.TipChanged -= this.OnTipChanged;
		this.LoadingButton.onClick.RemoveListener(OnButtonClicked);
		// The button texture is unloaded before its reference is cleared.
		Resources.UnloadAsset(this.ButtonImage.texture);
		this.ButtonImage.texture = null;

		this.mCurrentTweener.Kill();
		this.mRotationTweener.Kill();

		if (this.mButtonBounceCoroutine != null)
		{
			this.StopCoroutine(mButtonBounceCoroutine);
		}
	}
	
	#endregion
	
	private TitleController Controller
	{
		get { return this.mController as TitleController; }
	}
	
	#region Protected methods
	
	protected override void Localize()
	{
		
	}
	
	#endregion
	
	#region IGameModelListener interface
	
	public override void OnModelInitialized(BaseModel aModel)
	{
		this.mModel = (TitleModel) aModel;
		this.mModel.TipChanged += this.OnTipChanged;
		// The label starts at 0%; the "{0:0}%" format rounds to whole numbers, so 0.456 × 100
		// shows as "46%".
		this.PercentageLabel.text = string.Format(TitleView.PercentageFormat, 0);
		VersionLabel.text = string.Format(EAppStringId.GetString(EAppStringId.Game_Version), MonoSingleton<ApplicationManager>.Instance.AppVersion);
		this.TipsLabel.text = this.mModel.GetNextTip();

		var buttonImageRData = this.mModel.GetRandomButtonRData();
		// The "as" cast leaves the texture null if the target is not a Texture2D.
		this.ButtonImage.texture = buttonImageRData.target as Texture2D;

		// English shows the English title, and every other language shows the French one.
		if     (LocalizationDriver.Instance.Language == ELanguage.English)
		{
			this.TitleEnglish.SetActive(true);
		}
		else
		{
			this.TitleFrench.SetActive(true);
		}

		// Show Save States Button Visibility based on environment
		if (EnvironmentUtil.IsProductionEnvironment)
		{
			// The save-states button is hidden in production, but RegisterEvents still wires its
			// listener.
			this.ShowSaveStatesButton.gameObject.SetActive(false);
		}
	}
	
	public override void OnModelReady(BaseModel aModel)
	{
		
	}
	
	public override void OnModelUpdated(BaseModel aModel)
	{
		this.LoadingSlider.value = mModel.SmoothLoadingProgress;
		// The percentage is read back from the slider, so it always matches what the bar shows.
		this.PercentageLabel.text = string.Format(TitleView.PercentageFormat, this.LoadingSlider.value * 100);
	}
	
	#endregion

	protected override void OnStart()
	{
		this.mButtonBounceCoroutine = BounceLoadingButton();
		this.StartCoroutine(this.mButtonBounceCoroutine);
	}

	private IEnumerator BounceLoadingButton()
	{
		// Loops until the coroutine is stopped; OnDestroy does this through the stored enumerator.
		while(true)
		{
			// The button waits mTargetIdleTime (2 s) and then scales to 1.4 and to 1.6 over 0.3 s
			// each; a click resets the timer and pushes the next bounce back.
			while (this.mElapsedIdleTime < this.mTargetIdleTime)
			{
				this.mElapsedIdleTime += Time.deltaTime;
				yield return null;
			}

			this.mElapsedIdleTime = 0f;
			this.mCurrentTweener = this.LoadingButton.transform.DOScale(Vector3.one*1.4f, 0.3f).SetEase(Ease.InQuad);
			yield return new WaitForSeconds(0.3f);
			this.mCurrentTweener = this.LoadingButton.transform.DOScale(Vector3.one*1.6f, 0.3f).SetEase(Ease.InQuad);
			yield return new WaitForSeconds(0.3f);
		}
	}

	#region User initialization
	
	protected override void RegisterEvents()
	{
		// User's events
		this.LoadingButton.onClick.AddListener(OnButtonClicked);
        ShowSaveStatesButton.onClick.AddListener(this.Controller.OnShowSaveStatesButtonPressed);
	}
	
	protected override void UnregisterEvents()
	{
		// User's events
		this.LoadingButton.onClick.RemoveListener(OnButtonClicked);
        ShowSaveStatesButton.onClick.RemoveListener(this.Controller.OnShowSaveStatesButtonPressed);
	}
	#endregion
	
	private void OnTipChanged()
	{
		this.TipsLabel.text = this.mModel.GetNextTip();
	}

	private void OnButtonClicked()
	{
		this.mElapsedIdleTime = 0;
		var angle = this.mModel.ClickAndGetRotation();
		// The angle is negated on Z and added with a blendable tween, so rapid clicks add up
		// instead of replacing each other.
		this.mRotationTweener = this.LoadingButton.transform.DOBlendableRotateBy(new Vector3(0, 0, -angle), 0.5f, RotateMode.WorldAxisAdd);

		this.mRotationTweener.SetEase(Ease.OutQuad);
	}
}
