/*
 * Draws one reward bag on the daily reward bar, with its day label, amount and visual state.
 * Setting State updates the checkmark, tint and scale, and does nothing when the value equals the
 * serialized m_State.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressBarConBag : MonoBehaviour
{
    [SerializeField] Color m_LockedColor;
    [SerializeField] Color m_UnlockedColor;
    [SerializeField] float m_ReadyScale;
    [SerializeField] GameObject m_Checkmark;
    [SerializeField] EState m_State;
    [SerializeField] Text m_DayText;
    [SerializeField] Text m_AmountText;
    [SerializeField] ImageIgloo mImage;

    private EState mState;
    
    public EState State
    {
        get { return mState; }

        set
        {
            if (m_State == value)
            {
                return;
            }

            mState = m_State = value;
            m_Checkmark.SetActive(mState == EState.Unlocked);
            // Locked and Ready both use the locked color; only Ready is scaled by m_ReadyScale,
            // and only Unlocked shows the checkmark.
            mImage.color = mState != EState.Unlocked ? m_LockedColor : m_UnlockedColor;
            transform.localScale = mState != EState.Ready ? Vector3.one : Vector3.one * m_ReadyScale;
        }
    }

    public void SetDay(int day, int max)
    {
        if (m_DayText != null)
        {
            // The index is zero-based, and the last day gets a plus: with max 5, index 4 shows Day
            // 5+.
            day++;

            if (day < 1)
            {
                m_DayText.text = string.Empty;
            }
            else if (day >= max)
            {
                m_DayText.text = EUiStringId.GetString(EUiStringId.Day) + " " + day.ToString() + "+";
            }
            else
            {
                m_DayText.text = EUiStringId.GetString(EUiStringId.Day) + " " + day.ToString();
            }
        }
    }

    public void SetAmount(int amount)
    {
        if (m_AmountText != null)
        {
            // Amounts of 0 or 1 leave the text empty.
            if (amount <= 1)
            {
                m_AmountText.text = string.Empty;
            }
            else
            {
                m_AmountText.text = amount.ToString();
            }
        }
    }

    void Awake()
    {
        // Falls back to an ImageIgloo on the same object if none was assigned.
        if (mImage == null)
        {
            mImage = GetComponent<ImageIgloo>();
        }
    }

    public enum EState : byte
    {
        Locked,

        Ready,

        Unlocked
    }
}
