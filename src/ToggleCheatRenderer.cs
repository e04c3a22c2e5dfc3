/*
 * Renders a ToggleCheat as a button whose label shows ON in green or OFF in red; SetCheat and each
 * click refresh that label from the cheat's Value.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ToggleCheatRenderer : AbstractCheatRenderer<ToggleCheat>
{
    public Button m_TriggerButton;
    public Text m_ButtonLabel;

    protected override void Destroy()
    {
        m_TriggerButton.onClick.RemoveListener(OnTriggerButtonClicked);
    }

    private void Start()
    {
        m_TriggerButton.onClick.AddListener(OnTriggerButtonClicked);
    }

    public override void SetCheat(AbstractCheat aCheat)
    {
        base.SetCheat(aCheat);

        
        UpdateVisual();
    }

    private void OnTriggerButtonClicked()
    {
        mCheat.Trigger();
        // Trigger only flips the cheat's Value, so the label has to be redrawn here to match it.
        UpdateVisual();
    }

    private void UpdateVisual()
    {
        if (mCheat.Value)
        {
            m_ButtonLabel.text = "ON";
            m_ButtonLabel.color = Color.green;
        }
        else 
        {
            m_ButtonLabel.text = "OFF";
            m_ButtonLabel.color = Color.red;
        }
    }
}
