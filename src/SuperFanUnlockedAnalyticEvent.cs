/*
 * Analytics event named superFanUnlocked reporting the Superfan string and the
 * GoldConBagsPurchasedvsGifted count with the generic parameters.
 */
using System.Collections.Generic;
using System.Linq;

public class SuperFanUnlockedAnalyticEvent : BaseAnalyticEvent
{
    public SuperFanUnlockedAnalyticEvent()
    {
        Name = "superFanUnlocked";
    }

    public string Superfan { get; set; }

    public int GoldConBagsPurchasedvsGifted { get; set; }

    public override Dictionary<string, object> GetData()
    {
        var lParameters = new Dictionary<string, object>
        {
            { EAnalyticEventParameter.superfan, this.Superfan },
            {EAnalyticEventParameter.goldConBagsPurchasedvsGifted, GoldConBagsPurchasedvsGifted},
        };

        // Union removes only identical key/value pairs; a shared key carrying different values
        // makes ToDictionary throw ArgumentException.
        Dictionary<string, object> lDics =
            lParameters.Union(GenericParameter).ToDictionary(k => k.Key, v => v.Value);

        return lDics;
    }
}
