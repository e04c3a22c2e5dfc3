/*
 * Analytics event named tutorialStepComplete reporting a tutorial id and a step id with the
 * generic parameters.
 */
using System.Collections.Generic;
using System.Linq;

public class TutorialStepCompleteAnalyticEvent : BaseAnalyticEvent
{
    public TutorialStepCompleteAnalyticEvent()
    {
        Name = "tutorialStepComplete";
    }

    public int TutorialID { get; set; }

    public int StepID { get; set; }

    public override Dictionary<string, object> GetData()
    {
        var lParameters = new Dictionary<string, object>
        {
            {EAnalyticEventParameter.tutorialID, TutorialID},
            {EAnalyticEventParameter.stepID, StepID},
        };

        // Union merges only identical key/value pairs; a generic entry reusing tutorialID or
        // stepID with another value makes ToDictionary throw ArgumentException.
        Dictionary<string, object> lDics =
            lParameters.Union(GenericParameter).ToDictionary(k => k.Key, v => v.Value);

        return lDics;
    }
}
