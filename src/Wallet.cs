using UnityEngine;

/// <summary>
/// Money an attendant brings to the convention (an attendant component); purchases take from
/// m_Currency. The amount is rolled on entering the convention from the attendee configuration's
/// wallet formulas.
/// </summary>
public class Wallet : MonoBehaviour
{
    public int m_Currency;

    /// <summary>
    /// Takes aPrice if the wallet holds it; returns false (and takes nothing) otherwise.
    /// </summary>
    public bool Spend(int aPrice)
    {
        if (aPrice > m_Currency)
        {
            return false;
        }

        m_Currency -= aPrice;
        return true;
    }
}
