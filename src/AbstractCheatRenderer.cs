/*
 * Shows one cheat in Unity UI: SetCheat puts the cheat's label into m_CheatLabel, and the generic
 * form first keeps the cheat cast to T for its subclasses. OnDestroy forwards to the abstract
 * Destroy so each renderer can do its own cleanup.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class AbstractCheatRenderer : MonoBehaviour
{
    public Text m_CheatLabel;

    protected abstract void Destroy();

    protected void OnDestroy()
    {
        Destroy();
    }

    public virtual void SetCheat(AbstractCheat aCheat)
    {
        UpdateCheatLabelText(aCheat.LabelText);
    }

    protected virtual void UpdateCheatLabelText(string aCheatLabelText)
    {
        m_CheatLabel.text = aCheatLabelText;
    }
}

public abstract class AbstractCheatRenderer<T> : AbstractCheatRenderer where T : AbstractCheat
{
    protected T mCheat;

    public override void SetCheat(AbstractCheat aCheat)
    {
        mCheat = aCheat as T;
        
        base.SetCheat(mCheat);
    }
}
