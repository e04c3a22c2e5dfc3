using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Small panel describing a superfan (shop entry, combat team selection): its name, the rank
/// shown (0 for a locked superfan), its health and strength.
/// </summary>
public class SuperfanInfoPanel : MonoBehaviour
{
    public Text m_NameText;
    public Text m_RankText;
    public Text m_HealthText;
    public Text m_StrengthText;

    public Superfan Superfan { get; private set; }

    public void Show(Superfan aSuperfan, int aRank)
    {
        Superfan = aSuperfan;
        gameObject.SetActive(aSuperfan != null);

        if (aSuperfan == null)
        {
            return;
        }

        SetText(m_NameText, aSuperfan.Name);
        SetText(m_RankText, aRank.ToString());

        if (aSuperfan.Health != null)
        {
            SetText(m_HealthText, string.Format("{0}/{1}", aSuperfan.Health.Health, aSuperfan.Health.MaxHealth));
        }

        if (aSuperfan.CombatValue != null)
        {
            SetText(m_StrengthText, aSuperfan.CombatValue.Strength.ToString());
        }
    }

    private static void SetText(Text aLabel, string aText)
    {
        if (aLabel != null)
        {
            aLabel.text = aText;
        }
    }
}
