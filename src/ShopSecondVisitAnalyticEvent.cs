/*
 * Analytics event named shopSecondVisit that reports the visited shop type as its name string.
 */
using System.Collections.Generic;
using System.Linq;

public class ShopSecondVisitAnalyticEvent : BaseAnalyticEvent
{
    public ShopSecondVisitAnalyticEvent()
    {
        Name = "shopSecondVisit";
    }

    public EShop ShopType { get; set; }

    public override Dictionary<string, object> GetData()
    {
        var lParameters = new Dictionary<string, object>
        {
            {EAnalyticEventParameter.shopType, ShopType.ToString()}
        };

        // Union compares whole key/value pairs, so a generic entry with an equal key but a
        // different value makes ToDictionary throw.
        Dictionary<string, object> lDics =
            lParameters.Union(GenericParameter).ToDictionary(k => k.Key, v => v.Value);

        return lDics;
    }
}
