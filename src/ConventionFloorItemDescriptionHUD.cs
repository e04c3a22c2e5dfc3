/*
 * Fills a description panel for a convention floor item from a booth template. UpdateVisual puts
 * the panel into inventory mode and calls the overridable ToggleGameObjectVisual to choose which
 * labels and background appear. UpdateVisualData then writes the localized name and description,
 * the formatted build time and the build cost. The toggle methods read the shared m_IsInventory
 * and m_IsShowDown flags, so those flags must be set before toggling; subclasses override the
 * toggles to add their own labels.
 */
using BelmeZa;
using UnityEngine;
using UnityEngine.UI;
using com.garrarel.conman.booth.type;

public class ConventionFloorItemDescriptionHUD : UnityBehaviour {

	#region member
	public Text m_ItemNameText;
	public Text m_ItemDescriptionText;
	public Text m_ItemPriceText;
	public Text m_NbVisitor;

	//Enable/Disable base interface
	public GameObject m_LevelEditorBG;
	public GameObject m_ShowDownBG;

	protected static string DOLLAR_SIGN = string.Empty;
	protected static string SALES_STRING = "Sales : ";
	protected static string VISITOR_STRING = "Visitor : ";
	protected static string CURRENT_MEAL_STRING = "Meals : ";

	// Flags for an AbstractFloorObject. Do not use it on other types
	protected bool m_IsInventory = false;
	protected bool m_IsShowDown = false;

	#endregion

	protected virtual void ToggleGameObjectVisual()
	{
		if (m_IsInventory) // Inventory
		{
			m_NbVisitor.gameObject.SetActive(false);
			m_LevelEditorBG.SetActive(true);
			m_ShowDownBG.SetActive(false);
		}
		else if (m_IsShowDown) // Showdown
		{
			m_NbVisitor.gameObject.SetActive(true);
			m_ItemDescriptionText.gameObject.SetActive(false);
			m_ItemPriceText.gameObject.SetActive(false);
			m_LevelEditorBG.SetActive(false);
			m_ShowDownBG.SetActive(true);
		}
	}

	protected virtual void ToggleGameObjectVisual(AbstractBooth aAbstractBooth)
	{
		// Makes no change unless inventory mode is set; UpdateVisual sets that flag just before
		// calling this.
		if (!m_IsInventory)
		{
			return;
		}

		m_ItemPriceText.gameObject.SetActive(!aAbstractBooth.stackable);
		m_NbVisitor.gameObject.SetActive(false);
		m_LevelEditorBG.SetActive(true);
		m_ShowDownBG.SetActive(false);
	}

	public void UpdateVisual(AbstractBooth aBoothTemplate)
	{
		m_IsInventory = true;
		m_IsShowDown = false;
		ToggleGameObjectVisual(aBoothTemplate);
		// Runs after the toggle step, so its choices for the visitor and price labels override the
		// toggle's.
		UpdateVisualData(aBoothTemplate);
	}

	protected virtual void UpdateVisualData(AbstractBooth aBoothTemplate)
	{
        m_ItemNameText.text = LocalizationDriver.Instance.GetStringOrElse(aBoothTemplate.nameLocalizationId);
		m_ItemDescriptionText.text = LocalizationDriver.Instance.GetStringOrElse(aBoothTemplate.descriptionLocalizationId);

        // The build-time text reuses the visitor label: a buildingTime of 0 or less hides it, and
        // a positive value is formatted by TimeFormatUtil and shown.
        if (aBoothTemplate.buildingTime > 0)
        {
            m_NbVisitor.text = TimeFormatUtil.FormatTimeFromValue(aBoothTemplate.buildingTime);
            m_NbVisitor.gameObject.SetActive(true);
        }
        else
        {
            m_NbVisitor.gameObject.SetActive(false);
        }

		 if (aBoothTemplate.stackable)
         {
            // If the item is stackable, no need to display the cost since the player might not buy it
            m_ItemPriceText.gameObject.SetActive(false);
         }
         else
         {
            m_ItemPriceText.text = LocalizationUtil.Format(aBoothTemplate.buildCost);
            m_ItemPriceText.gameObject.SetActive(true);
         }
	}
}
