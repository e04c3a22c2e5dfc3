/*
 * Analytics event named vipHired reporting the VIP and Currency strings alongside the generic
 * parameters.
 */
using System.Collections.Generic;
using System.Linq;

public class VipHiredAnalyticEvent : BaseAnalyticEvent
{
    public VipHiredAnalyticEvent()
    {
        Name = "vipHired";
    }

    public string VIP { get; set; }
    public string Currency { get; set; }

    public override Dictionary<string, object> GetData()
    {
        var lParameters = new Dictionary<string, object>
        {
            { EAnalyticEventParameter.vIP, VIP },
            { EAnalyticEventParameter.currency, this.Currency },
        };

        // Union merges only identical pairs; a generic entry reusing the vIP or currency key with
        // another value makes ToDictionary throw ArgumentException.
        Dictionary<string, object> lDics =
            lParameters.Union(GenericParameter).ToDictionary(k => k.Key, v => v.Value);

        return lDics;
    }
}
