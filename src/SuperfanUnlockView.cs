/*
 * Popup announcing a superfan unlock. Localize fills the title, the body with the superfan's name
 * and the close label. It then starts a coroutine that loads the superfan's icon prefab, places it
 * in the icon container, and shows one of three tier backgrounds by rarity. Close clicks are
 * forwarded to the controller, and the model callbacks do nothing.
 */
using System.Collections;
using BelmeZa;
using UnityEngine;
using UnityEngine.UI;

public class SuperfanUnlockView : BasePopupView
{
  public Text m_TitleText;
  public Text m_BodyText;
  public ButtonIgloo m_CloseButton;

  public RectTransform m_FaceIconContainer;

  public GameObject m_Tier_1_Background;
  public GameObject m_Tier_2_Background;
  public GameObject m_Tier_3_Background;

  #region Properties

  /// <summary>
  /// The cast uses as, so this returns null if the controller is of another type. Localize and
  /// RegisterEvents would then fail on the null.
  /// </summary>
  SuperfanUnlockController Controller
  {
    get
    {
      return mController as SuperfanUnlockController;
    }
  }

  #endregion

  #region MVC

  public override void OnModelInitialized(BaseModel aModel)
  {

  }

  public override void OnModelReady(BaseModel aModel)
  {

  }

  public override void OnModelUpdated(BaseModel aModel)
  {

  }

  protected override void Localize()
  {
    m_TitleText.text = EUiStringId.GetString(EUiStringId.Ui_Unlock_Superfans_Title);
    m_BodyText.text = LocalizationUtil.ReplaceStringInString(EUiStringId.GetString(EUiStringId.Ui_Unlock_Superfans_Text), Controller.PopupData.Superfan.Name);
    m_CloseButton.SetLabelText(EUiStringId.GetString(EUiStringId.General_Button_Close));
    StartCoroutine(DisplaySuperfanIcon());
  }

  IEnumerator DisplaySuperfanIcon()
  {
    RData faceTex = MonoSingleton<ResourceModule>.Instance.Superfan.GetCombatAssignmentIconRData(Controller.PopupData.Superfan);
    // Waits for the resource to finish loading before it is instantiated.
    yield return faceTex.Load();

    GameObject go = GameObject.Instantiate(faceTex.target as GameObject);
    // SetParent keeps world position by default, so local position and scale are reset afterwards.
    // The icon then sits at the container's origin at unit scale.
    go.transform.SetParent(m_FaceIconContainer);
    go.transform.localPosition = Vector3.zero;
    go.transform.localScale = new Vector3(1, 1, 1);

    // Any rarity outside these three cases leaves the backgrounds as they were.
    switch(Controller.PopupData.Superfan.Rarity)
    {
      case ESuperfanRarity.Common:
        m_Tier_1_Background.SetActive(true);
        m_Tier_2_Background.SetActive(false);
        m_Tier_3_Background.SetActive(false);
        break;
      case ESuperfanRarity.Rare:
        m_Tier_1_Background.SetActive(false);
        m_Tier_2_Background.SetActive(true);
        m_Tier_3_Background.SetActive(false);
        break;
      case ESuperfanRarity.Legendary:
        m_Tier_1_Background.SetActive(false);
        m_Tier_2_Background.SetActive(false);
        m_Tier_3_Background.SetActive(true);
        break;
    }
  }
    
  protected override void OnStart()
  {

  }

  protected override void Destroy()
  {
      
  }

  protected override void RegisterEvents()
  {
    m_CloseButton.onClick.AddListener(Controller.OnCloseButtonClicked);
  }

  protected override void UnregisterEvents()
  {
    m_CloseButton.onClick.RemoveListener(Controller.OnCloseButtonClicked);
  }

  #endregion
}
