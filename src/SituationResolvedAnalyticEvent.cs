/*
 * Analytics event named situationResolved reporting a situation name and an integer delay
 * alongside the generic parameters.
 */
using System.Collections.Generic;
using System.Linq;

public class SituationResolvedAnalyticEvent : BaseAnalyticEvent
{
    public SituationResolvedAnalyticEvent()
    {
        Name = "situationResolved";
    }

    public string SituationName { get; set; }

    public int Delay { get; set; }

    public override Dictionary<string, object> GetData()
    {
        var lParameters = new Dictionary<string, object>
        {
            {EAnalyticEventParameter.situationName, SituationName},
            {EAnalyticEventParameter.delay, Delay},
        };

        // Identical pairs merge in Union; a generic entry reusing situationName or delay with
        // another value makes ToDictionary throw ArgumentException.
        Dictionary<string, object> lDics =
            lParameters.Union(GenericParameter).ToDictionary(k => k.Key, v => v.Value);

        return lDics;
    }
}
