/*
 * Image carousel popup. On model ready it merges every entry's images into one list, caps the list
 * at the number of navigation dots, hides unused dots and shows the first image. The arrows wrap
 * around. Each display sets the message and starts a coroutine that loads the texture, and
 * navigation is ignored while that load runs.
 */
using System.Collections;
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;
using UnityEngine.UI;

public class WhatsNewPopupView : BasePopupView
{
  /// <summary>
  /// Builds a localized image name from the base name and the current language, joined by an
  /// underscore.
  /// </summary>
  const string LocalizedImageFormat = "{0}_{1}";

  public Text TitleLabel;
  public Text MessageLabel;
  public RawImage Image;
  public ButtonIgloo PreviousButton;
  public ButtonIgloo NextButton;
  public GameObject[] NavigationDots;
  public GameObject[] NavigationInactiveDots;
  public ButtonIgloo CloseButton;

  string mImagesPath;
  string mDefaultImageName;
  int mNavigationIndex;
  readonly List<com.garrarel.conman.news.whatsnew.WhatsNewImage> mWhatsNewImages = new List<com.garrarel.conman.news.whatsnew.WhatsNewImage>();

  bool mIsLoadingImage;

  protected override void Destroy()
  {
    Image.texture = null;
  }

  WhatsNewPopupController Controller { get { return (WhatsNewPopupController) mController; } }

  public override void OnModelInitialized(BaseModel aModel)
  {
  }

  public override void OnModelReady(BaseModel aModel)
  {
    var data = GetPopupData<WhatsNewPopupData>();
    TitleLabel.text = data.TitleText;
    mImagesPath = data.Configuration.whatsNewImagesPath;
    mDefaultImageName = data.Configuration.whatsNewDefaultImage;

    for (int i = data.Entries.Count, j = 0; j < i; j++)
    {
      mWhatsNewImages.AddRange(data.Entries[j].images);
    }

    // Both arrows are hidden only when the merged list has exactly one image. This check runs
    // before surplus images are stripped.
    if (mWhatsNewImages.Count == 1)
    {
      PreviousButton.gameObject.SetActive(false);
      NextButton.gameObject.SetActive(false);
    }

    StripSurplusImages();
    RemoveUnusedNavigationDots();
    DisplayImageAtIndex(mNavigationIndex);
  }

  public override void OnModelUpdated(BaseModel aModel)
  {
  }

  protected override void Localize()
  {
    CloseButton.SetLabelText(EUiStringId.GetString(EUiStringId.General_Button_Okay));
  }

  protected override void OnStart()
  {
  }

  public void NavigateToPreviousImage()
  {
    if (mIsLoadingImage) { return; }

    // Wraps backwards. For example, with 3 images, index 0 is set to 3 and then decremented to 2,
    // the last image.
    if (mNavigationIndex == 0) { mNavigationIndex = mWhatsNewImages.Count; }

    mNavigationIndex--;
    DisplayImageAtIndex(mNavigationIndex);
  }

  public void NavigateToNextImage()
  {
    if (mIsLoadingImage) { return; }

    mNavigationIndex++;
    // Moving past the last image returns to the first.
    if (mNavigationIndex >= mWhatsNewImages.Count) { mNavigationIndex = 0; }

    DisplayImageAtIndex(mNavigationIndex);
  }

  void DisplayImageAtIndex(int aImageIndex)
  {
    var image = mWhatsNewImages[aImageIndex];
    MessageLabel.text = MonoSingleton<LocalizationDriver>.Instance.GetString(image.messageLocalizationId);

    StartCoroutine(SetImageTexture(Image, image.image, image.localized));
    RefreshNavigationDots(aImageIndex);
  }

  void RemoveUnusedNavigationDots()
  {
    var navigationDotsCount = NavigationDots.Length;
    var imageCount = mWhatsNewImages.Count;

    // StripSurplusImages has already capped the image count at the dot count, so only dots from
    // the image count upward are hidden.
    for (var i = imageCount; i < navigationDotsCount; i++)
    {
      NavigationDots[i].SetActive(false);
    }
  }

  void RefreshNavigationDots(int aImageIndex)
  {
    // The inactive marker is shown for every image except the current one. This expects
    // NavigationInactiveDots to have at least as many entries as there are images.
    for (int i = mWhatsNewImages.Count, j = 0; j < i; j++)
    {
      NavigationInactiveDots[j].SetActive(j != aImageIndex);
    }
  }

  void StripSurplusImages()
  {
    var navigationDotsCount = NavigationDots.Length;

    if (mWhatsNewImages.Count <= navigationDotsCount)
    {
      return;
    }

    var surplusImagesCount = mWhatsNewImages.Count - navigationDotsCount;
    mWhatsNewImages.RemoveRange(navigationDotsCount, surplusImagesCount);
  }

  IEnumerator SetImageTexture(RawImage aImage, string aImageName, bool aIsLocalized)
  {
    // Blocks arrow navigation until this load completes and the flag is cleared at the end.
    mIsLoadingImage = true;

    // An empty name uses the default image. A localized name gets the current language appended
    // through LocalizedImageFormat.
    if (string.IsNullOrEmpty(aImageName))
    {
      aImageName = mDefaultImageName;
    }
    else if(aIsLocalized)
    {
      aImageName = string.Format(LocalizedImageFormat, aImageName, MonoSingleton<LocalizationDriver>.Instance.Language);
    }

    var rdata = new RData(mImagesPath, aImageName, typeof(Texture2D));

    // Falls back to the default image when the built resource reference is empty.
    if(RData.IsNullOrEmpty(rdata))
    {
      rdata = new RData(mImagesPath, mDefaultImageName, typeof(Texture2D));
    }

    yield return rdata.Load();
    aImage.texture = rdata.target as Texture2D;
    rdata.Dispose();

    mIsLoadingImage = false;
  }

  #region Events

  protected override void RegisterEvents()
  {
    CloseButton.onClick.AddListener(Controller.OnCloseButtonPressed);
    PreviousButton.onClick.AddListener(Controller.OnPreviousArrowPressed);
    NextButton.onClick.AddListener(Controller.OnNextArrowPressed);
  }

  protected override void UnregisterEvents()
  {
    CloseButton.onClick.RemoveListener(Controller.OnCloseButtonPressed);
    PreviousButton.onClick.RemoveListener(Controller.OnPreviousArrowPressed);
    NextButton.onClick.RemoveListener(Controller.OnNextArrowPressed);
  }

  #endregion
}
