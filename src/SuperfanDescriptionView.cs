/*
 * Binds one superfan's data to the details HUD. It switches the rarity background, shows rank,
 * token, picture and health progress as text and sliders, and swaps the heal button for a
 * confirmation panel. The controller calls UpdateData when a superfan is assigned, and calls the
 * narrower Update methods when individual superfan events fire.
 */
using BelmeZa;
using UnityEngine;
using UnityEngine.UI;

public class SuperfanDescriptionView : BaseView
{
	#region LOCALIZATION
	[Header("Localization")]
	public Text m_levelLabel;
	public Text m_PictureTakenLabel;
	public Text m_ButtonGetMoreLabel;
	public Text m_ToLevelLabel;
	public Text m_HealButtonLabel;
	public Text m_DetailsButtonLabel;
	public Text m_CommonLabel;
	public Text m_RareLabel;
	public Text m_LegendaryLabel;
	public Text m_ConfirmHealForLabel;
	public Text m_CancelHealLabel;
	public Text m_MaxRankLabel;
	#endregion

	[Header("Other")]
	public GameObject m_CommonRankBackground;
	public GameObject m_RareRankBackground;
	public GameObject m_LegendaryRankBackground;
	public Text m_NameText;
	public Text m_RankText;
	public Text m_NextLevelText;
	public GameObject m_NextLevelContainer;
	public Text m_TokenText;
	public SliderIgloo m_TokenSlider;
	public GameObject m_MaxTokenGameobject;
	public GameObject m_GetMoreTokenGameObject;
	public Text m_PictureText;
	public SliderIgloo m_PictureSlider;
	public Text m_HealthText;
	public SliderIgloo m_HealthSlider;
	public ButtonIgloo m_HealButton;
	public GameObject m_HealConfirmContainer;
	public Text m_HealButtonPriceText;
	public Text m_HealConfirmButtonPriceText;
	public GameObject m_DetailsButton;

	protected override void Destroy()
	{
	}

	private SuperfanDescriptionController Controller
	{
		get
		{
			return mController as SuperfanDescriptionController;
		}
	}

	public override void OnModelInitialized(BaseModel aModel)
	{
		// The HUD always opens with the heal confirmation hidden.
		SetHealConfirmationActive(false);
	}

	public override void OnModelReady(BaseModel aModel)
	{
	}

	public override void OnModelUpdated(BaseModel aModel)
	{
	}


	protected override void Localize()
	{
		m_ButtonGetMoreLabel.text = EUiStringId.GetString(EUiStringId.Superfans_Details_Button_Get_Resource);
		m_ToLevelLabel.text = EUiStringId.GetString(EUiStringId.Human_Ressources_Superfans_Buttons_To__Level);
		m_PictureTakenLabel.text = EUiStringId.GetString(EUiStringId.Human_Ressources_Superfans_Pictures_Taken);
		m_HealButtonLabel.text = EUiStringId.GetString(EUiStringId.Superfans_Heal_Button);
        m_DetailsButtonLabel.text = EUiStringId.GetString(EUiStringId.Superfans_Details_Title);
		m_levelLabel.text = EUiStringId.GetString(EUiStringId.Ui_Generic_Lv_Icon);
		m_ConfirmHealForLabel.text = EUiStringId.GetString(EUiStringId.Ui_Shop_Confrimation);
		m_CancelHealLabel.text = EUiStringId.GetString(EUiStringId.General_Button_Cancel);
		m_MaxRankLabel.text = EUiStringId.GetString(EUiStringId.Ui_Superfan_Max_Rank);
	}

	protected override void OnStart()
	{
	}

    /// <summary>
    /// Hides the HUD rather than removing it, and stops camera following without naming a target.
    /// Returning true reports that the back press was handled.
    /// </summary>
    public override bool ExecuteBackButton()
    {
        HUDManager.Instance.HideHud(EScreen.HudSuperfanDescription);
        CameraUtil.StopFollowing();
        return true;
    }

	/// <summary>
	/// Full refresh, used on assignment and on rank-up. It runs every partial update in turn.
	/// </summary>
	public void UpdateData(Superfan aSuperfan)
	{
		m_NameText.text = aSuperfan.Name;
		ToggleRarityBackground(aSuperfan);
		UpdateRank(aSuperfan);
		UpdateToken(aSuperfan);
		UpdatePicture(aSuperfan);
		UpdateHealth(aSuperfan);
	}

	public void UpdateRank(Superfan aSuperfan)
	{
		// Rank is zero-based here: a Rank of 0 shows "1" with "2" as the next level.
		m_RankText.text = (aSuperfan.Progression.Rank + 1).ToString();
		m_NextLevelText.text = (aSuperfan.Progression.Rank + 2).ToString();
	}

	private void ToggleRarityBackground(Superfan aSuperfan)
	{
		// All three backgrounds are cleared first. A rarity outside the three cases therefore ends
		// with none shown and no label set.
		m_CommonRankBackground.SetActive(false);
		m_RareRankBackground.SetActive(false);
		m_LegendaryRankBackground.SetActive(false);

		switch (aSuperfan.Rarity)
		{
			case ESuperfanRarity.Common:
				m_CommonRankBackground.SetActive(true);
				m_CommonLabel.text = LocalizationUtil.GetLocalizedSuperfanRarity(aSuperfan.Rarity);
				break;
			case ESuperfanRarity.Rare:
				m_RareRankBackground.SetActive(true);
				m_RareLabel.text = LocalizationUtil.GetLocalizedSuperfanRarity(aSuperfan.Rarity);
				break;
			case ESuperfanRarity.Legendary:
				m_LegendaryRankBackground.SetActive(true);
				m_LegendaryLabel.text =LocalizationUtil.GetLocalizedSuperfanRarity(aSuperfan.Rarity);
				break;
		}
	}

	public void UpdateToken(Superfan aSuperfan)
	{
		// At max rank the next-level block and the token count are hidden. The slider is left at
		// its last value.
		if (aSuperfan.Progression.IsMaxRank)
		{
			m_NextLevelContainer.SetActive(false);
			m_MaxTokenGameobject.SetActive(true);
			m_TokenText.gameObject.SetActive(false);
		}
		else
		{
			m_MaxTokenGameobject.SetActive(false);
			m_NextLevelContainer.SetActive(true);
			m_TokenText.gameObject.SetActive(true);
			m_TokenText.text = string.Format("{0}/{1}", aSuperfan.Progression.Tokens, aSuperfan.Progression.RequiredToken);
			m_TokenSlider.value = aSuperfan.Progression.ProgressCompleteness;
		}
	}

	public void UpdatePicture(Superfan aSuperfan)
	{
		m_PictureText.text = string.Format("{0}/{1}", aSuperfan.PictureCollection.Pictures, aSuperfan.PictureCollection.MaxPicture);
		m_PictureSlider.value = aSuperfan.PictureCollection.PictureCompleteness;
	}

	public void UpdateHealth(Superfan aSuperfan)
	{
		m_HealthText.text = string.Format("{0}/{1}", aSuperfan.Health.Health, aSuperfan.Health.MaxHealth);
		m_HealthSlider.value = aSuperfan.Health.HealthFullness;
		// The button is interactable only below full health, so a fullness of 1 disables it.
		m_HealButton.interactable = aSuperfan.Health.HealthFullness < 1f;
		// Keeps an open confirmation open while the superfan is still hurt, and closes it
		// otherwise. For example, if the panel is open and fullness drops to 0.5, the heal button
		// is inactive and interactable, so the panel stays. A heal to 1 makes the button
		// non-interactable and closes the panel.
		SetHealConfirmationActive(!m_HealButton.gameObject.activeSelf && m_HealButton.interactable);
		int fullHealPrice = aSuperfan.Health.FullHealPrice;
		// A price of zero or less shows the free text instead of a number. Both price labels
		// receive the same string.
		m_HealButtonPriceText.text = m_HealConfirmButtonPriceText.text = fullHealPrice <= 0
			? EconomyModule.Instance.FreeText
			: LocalizationUtil.Format(fullHealPrice);

	}

	/// <summary>
	/// The heal button and the details button are always shown in the opposite state to the
	/// confirmation container.
	/// </summary>
	public void SetHealConfirmationActive(bool aActive)
	{
		m_HealButton.gameObject.SetActive(!aActive);
		m_HealConfirmContainer.SetActive(aActive);
		m_DetailsButton.SetActive(!aActive);
	}
}
