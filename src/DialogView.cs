using BelmeZa;
using com.garrarel.conman.character.type;
using com.garrarel.conman.dialog.type;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Shows one dialog step at a time: the speaking character (a movie clip of its skeleton playing
/// the step's animation) at the step's position, the localized line, an optional picture and
/// sound. A tap asks the controller for the next step, unless taps are blocked (while the
/// pictures load).
/// </summary>
public class DialogView : BaseView<DialogController>, IPointerClickHandler
{
	public GameObject m_DialogContainer;
	public Text m_DialogText;
	public RawImage m_DialogImage;

	/// <summary>
	/// Where the character stands, one anchor per EDialogPosition in its order (None first).
	/// </summary>
	public Transform[] m_CharacterAnchors;

	public Transform m_CharacterContainer;

	private RuntimeMovieClip mCharacterMovieClip;

	public bool IsTapBlocked { get; set; }

	/// <summary>
	/// Shows aStep (the controller skips the disabled ones).
	/// </summary>
	public void ChangeDialogStep(DialogStep aStep)
	{
		m_DialogContainer.SetActive(true);
		m_DialogText.text = aStep.text != null ? mLocalizer.GetString(aStep.text) : string.Empty;

		bool lHasImage = !string.IsNullOrEmpty(aStep.image);
		if (m_DialogImage != null)
		{
			m_DialogImage.gameObject.SetActive(lHasImage);
			if (lHasImage)
			{
				m_DialogImage.texture = MonoSingleton<ResourceModule>.Instance.Ui.GetDialogImageRData(aStep.image).target as Texture2D;
			}
		}

		ShowCharacter(aStep);

		if (!string.IsNullOrEmpty(aStep.sfx))
		{
			ConManAudioManager.Instance.PlaySFX(aStep.sfx);
		}
	}

	/// <summary>
	/// Hides the dialog and removes the character.
	/// </summary>
	public void Clear()
	{
		m_DialogText.text = string.Empty;
		if (m_DialogImage != null)
		{
			m_DialogImage.texture = null;
			m_DialogImage.gameObject.SetActive(false);
		}
		RemoveCharacter();
		m_DialogContainer.SetActive(false);
	}

	public void OnPointerClick(PointerEventData aEventData)
	{
		if (IsTapBlocked || !m_DialogContainer.activeSelf)
		{
			return;
		}
		Controller.OnNextStepRequested();
	}

	private void ShowCharacter(DialogStep aStep)
	{
		RemoveCharacter();
		AbstractCharacter lCharacter = MonoSingleton<DialogModule>.Instance.GetCharacterByReferenceIdentifier(aStep.characterId);
		if (lCharacter == null || string.IsNullOrEmpty(lCharacter.assetName))
		{
			return;
		}

		if (m_CharacterAnchors != null && aStep.position > 0 && aStep.position < m_CharacterAnchors.Length)
		{
			m_CharacterContainer.position = m_CharacterAnchors[aStep.position].position;
		}

		MovieClipAsset lAsset = new RData(lCharacter.assetPath, lCharacter.assetName, typeof(MovieClipAsset)).target as MovieClipAsset;
		if (lAsset == null)
		{
			return;
		}
		MovieClipLibrary lLibrary = lAsset.library;
		byte lSkeletonIndex = lLibrary.skeletons.lookup[lCharacter.skeletonName];
		byte lSkinIndex = lLibrary.skeletons.armatures[lSkeletonIndex].skinLookup[string.IsNullOrEmpty(lCharacter.skinName) ? "default" : lCharacter.skinName];

		GameObject lCharacterObject = new GameObject(lCharacter.referenceString);
		lCharacterObject.transform.SetParent(m_CharacterContainer, false);
		lCharacterObject.transform.localScale = Vector3.one * lCharacter.dialogScale;
		// Characters on the right half of the screen look left, toward the text.
		EDialogPosition lPosition = (EDialogPosition)aStep.position;
		bool lLookingRight = lPosition != EDialogPosition.BottomRight && lPosition != EDialogPosition.Right && lPosition != EDialogPosition.TopRight;
		mCharacterMovieClip = lCharacterObject.AddComponent<RuntimeMovieClip>();
		mCharacterMovieClip.Init(lLibrary, lSkeletonIndex, lSkinIndex, byte.MaxValue, 0, false, lLookingRight);
		if (!string.IsNullOrEmpty(aStep.animation))
		{
			mCharacterMovieClip.GotoAndPlay(aStep.animation, -1f, -1f, -1, true);
		}
	}

	private void RemoveCharacter()
	{
		if (mCharacterMovieClip != null)
		{
			Destroy(mCharacterMovieClip.gameObject);
			mCharacterMovieClip = null;
		}
	}

	protected override void Destroy()
	{
		RemoveCharacter();
	}

	protected override void Localize()
	{
	}

	protected override void OnStart()
	{
		Clear();
	}

	public override void OnModelInitialized(BaseModel aModel)
	{
	}

	public override void OnModelReady(BaseModel aModel)
	{
	}

	public override void OnModelUpdated(BaseModel aModel)
	{
	}
}
