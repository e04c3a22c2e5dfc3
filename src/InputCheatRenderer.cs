/*
 * Renders an InputCheat as an input field and a button: SetCheat fills the field from the cheat's
 * Value, and each click sends the field's current text to the cheat's Trigger.
 */
using UnityEngine;
using UnityEngine.UI;

public class InputCheatRenderer : AbstractCheatRenderer<InputCheat>
{
    public Button m_TriggerButton;
    public InputField m_InputLabel;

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

        m_InputLabel.text = mCheat.Value;
    }

    private void OnTriggerButtonClicked()
    {
        mCheat.Trigger(m_InputLabel.text);
    }
}
