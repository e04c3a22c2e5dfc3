/*
 * Serializable pair of an integer amount spent and its currency code.
 */
using System;

[Serializable]
public class CurrencyAmountSpent
{
    public int AmountSpent { get; set; }

    public string CurrencyCode { get; set; }
}
