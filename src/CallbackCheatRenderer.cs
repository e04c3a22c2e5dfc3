/*
 * Renders a CallbackCheat as a button: Start subscribes the click handler, which triggers the
 * cheat set through SetCheat, and Destroy unsubscribes it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CallbackCheatRenderer : AbstractCheatRenderer<CallbackCheat>
{
    public Button m_TriggerButton;

    protected override void Destroy()
    {
        m_TriggerButton.onClick.RemoveListener(OnTriggerButtonClicked);
    }

    private void Start()
    {
        m_TriggerButton.onClick.AddListener(OnTriggerButtonClicked);
    }

    private void OnTriggerButtonClicked()
    {
        mCheat.Trigger();
    }
}
