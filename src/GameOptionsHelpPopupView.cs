/*
 * Shows one help page at a time from the model's sorted list: title, description, a
 * "current/total" label and an image loaded from the help textures folder. The controller's button
 * handlers call the navigation methods, which wrap around at both ends and redraw the page. Each
 * image load runs in a coroutine that disables paging and shows a spinner until the texture
 * arrives.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using com.garrarel.conman.tutorial.help;
using BelmeZa;

public class GameOptionsHelpPopupView : BasePopupView
{
    private const string PaginationStringFormat = "{0}/{1}";
    private const string PathToImages = "Textures/Help";

    public Text HelpLabel;
    public ButtonIgloo CloseButton;

    public Text PageTitleLabel;
    public Text PageDescriptionLabel;
    public RawImage PageImage;
    public GameObject PageImageSpinner;

    public Text PaginationLabel;
    public ButtonIgloo PreviousButton;
    public ButtonIgloo NextButton;

    /// <summary>
    /// Set in OnModelInitialized and read by every refresh and navigation call.
    /// </summary>
    private GameOptionsHelpPopupModel mModel;
    /// <summary>
    /// Zero-based index into HelpPageList; it starts at 0, so the first page shows when the model
    /// is ready.
    /// </summary>
    private int mCurrentPageIndex;
    /// <summary>
    /// Caches one RData per page index, created on the first visit to that page; keys are indexes,
    /// not image names, so pages sharing an image get separate entries.
    /// </summary>
    private readonly Dictionary<int, RData> mIndexToImageRDataMap = new Dictionary<int, RData>();

    protected override void Destroy()
    {
        PageImage.texture = null;
        // The texture reference is cleared first so UnloadUnusedAssets can free the last shown
        // page image.
        Resources.UnloadUnusedAssets();
    }

    private new GameOptionsHelpPopupController Controller
    {
        get { return mController as GameOptionsHelpPopupController; }
    }

    public override void OnModelInitialized(BaseModel aModel)
    {
        mModel = aModel as GameOptionsHelpPopupModel;
    }

    public override void OnModelReady(BaseModel aModel)
    {
        RefreshPageDisplay();
    }

    public override void OnModelUpdated(BaseModel aModel)
    {
    }

    #region LOCALIZATION

    protected override void Localize()
    {
        HelpLabel.text = EUiStringId.GetString(EUiStringId.Game_Option_Menu_Help);
    }

    #endregion // LOCALIZATION

    protected override void OnStart()
    {
    }

    #region SIGNALS

    protected override void RegisterEvents()
    {
        CloseButton.onClick.AddListener(Controller.OnCloseButtonPressed);
        PreviousButton.onClick.AddListener(Controller.OnPreviousPageButtonPressed);
        NextButton.onClick.AddListener(Controller.OnNextPageButtonPressed);
    }

    protected override void UnregisterEvents()
    {
        CloseButton.onClick.RemoveListener(Controller.OnCloseButtonPressed);
        PreviousButton.onClick.RemoveListener(Controller.OnPreviousPageButtonPressed);
        NextButton.onClick.RemoveListener(Controller.OnNextPageButtonPressed);
    }

    #endregion // SIGNALS

    #region NAVIGATION

    public void NavigateToPreviousPage()
    {
        // Going back from the first page wraps to the last; with 3 pages, index 0 becomes 2.
        if (mCurrentPageIndex == 0)
        {
            mCurrentPageIndex = mModel.HelpPageList.Count - 1;
        }
        else
        {
            mCurrentPageIndex--;
        }
        RefreshPageDisplay();
    }

    public void NavigateToNextPage()
    {
        // Going forward past the last page wraps to the first; with 3 pages, index 2 becomes 3 and
        // is reset to 0.
        mCurrentPageIndex++;
        if (mCurrentPageIndex >= mModel.HelpPageList.Count)
        {
            mCurrentPageIndex = 0;
        }
        RefreshPageDisplay();
    }

    #endregion // NAVIGATION

    private void RefreshPageDisplay()
    {
        // The label is one-based; index 0 of 5 pages reads "1/5".
        PaginationLabel.text = string.Format(PaginationStringFormat, mCurrentPageIndex + 1, mModel.HelpPageList.Count);

        HelpPage helpPage = mModel.HelpPageList[mCurrentPageIndex];
        PageTitleLabel.text = mLocalizer.GetString(helpPage.titleLocalizationId);
        PageDescriptionLabel.text = mLocalizer.GetString(helpPage.descriptionLocalizationId);
        RefreshPageImage(helpPage.image);
    }

    private void RefreshPageImage(string aImageName)
    {
        RData imageRData;
        // Reuses the cached RData for this page, or creates one for the image name under the help
        // textures path and stores it.
        if (!mIndexToImageRDataMap.TryGetValue(mCurrentPageIndex, out imageRData))
        {
            imageRData = new RData(PathToImages, aImageName, typeof(Texture2D));
            mIndexToImageRDataMap.Add(mCurrentPageIndex, imageRData);
        }

        // When RData.IsNullOrEmpty reports the entry, the image is cleared and no coroutine
        // starts, so the paging buttons stay enabled.
        if (RData.IsNullOrEmpty(imageRData))
        {
            PageImage.texture = null;
            return;
        }

        StartCoroutine(RefreshPageImage(imageRData));
    }

    private IEnumerator RefreshPageImage(RData aImageRData)
    {
        PageImage.texture = null;
        // Paging is disabled during the load so no other page can start a second load before this
        // one assigns its texture.
        PreviousButton.interactable = false;
        NextButton.interactable = false;
        PageImageSpinner.SetActive(true);

        yield return aImageRData.Load();

        PageImage.texture = (Texture2D) aImageRData.target;
        PreviousButton.interactable = true;
        NextButton.interactable = true;
        PageImageSpinner.SetActive(false);

        // The disposed RData stays in the map and is the one loaded again on a later visit to this
        // page.
        Resources.UnloadUnusedAssets();
        aImageRData.Dispose();
    }
}
