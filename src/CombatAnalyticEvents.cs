using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Sent once per combat outcome (CombatModule): the superfans sent, the aliens met, the power used,
/// the outcome and the difficulty. CombatModule fills SuperFan1.. and Alien1.. by reflection, so a
/// team or wave larger than these properties is not supported.
/// </summary>
public class BattleSendAnalyticEvent : BaseAnalyticEvent
{
    public BattleSendAnalyticEvent()
    {
        Name = EAnalyticEvent.battleSend;
    }

    public string SuperFan1 { get; set; }
    public string SuperFan2 { get; set; }
    public string SuperFan3 { get; set; }

    public string Alien1 { get; set; }
    public string Alien2 { get; set; }
    public string Alien3 { get; set; }
    public string Alien4 { get; set; }
    public string Alien5 { get; set; }

    public int ComboUsed { get; set; }
    public int PowerUsed { get; set; }
    public ECombatOutcomeType Outcome { get; set; }
    public int CombatDifficulty { get; set; }

    /// <summary>
    /// Empty superfan and alien slots are left out of the record.
    /// </summary>
    public override Dictionary<string, object> GetData()
    {
        var parameters = new Dictionary<string, object>();
        AddIfSet(parameters, "superFan1", SuperFan1);
        AddIfSet(parameters, "superFan2", SuperFan2);
        AddIfSet(parameters, "superFan3", SuperFan3);
        AddIfSet(parameters, "alien1", Alien1);
        AddIfSet(parameters, "alien2", Alien2);
        AddIfSet(parameters, "alien3", Alien3);
        AddIfSet(parameters, "alien4", Alien4);
        AddIfSet(parameters, "alien5", Alien5);
        parameters.Add("comboUsed", ComboUsed);
        parameters.Add("powerUsed", PowerUsed);
        parameters.Add("outcome", Outcome.ToString());
        parameters.Add("combatDifficulty", CombatDifficulty);

        return parameters.Union(GenericParameter)
                         .ToDictionary(k => k.Key, v => v.Value);
    }

    private static void AddIfSet(Dictionary<string, object> aParameters, string aKey, string aValue)
    {
        if (!string.IsNullOrEmpty(aValue))
            aParameters.Add(aKey, aValue);
    }
}

/// <summary>
/// Sent for each superfan knocked out in a combat.
/// </summary>
public class BattleDefeatSuperfanKOAnalyticEvent : BaseAnalyticEvent
{
    public BattleDefeatSuperfanKOAnalyticEvent()
    {
        Name = EAnalyticEvent.battleDefeatSuperfanKO;
    }

    public string Superfan { get; set; }

    public int BattleRatio { get; set; }

    public override Dictionary<string, object> GetData()
    {
        var parameters = new Dictionary<string, object>
        {
            {EAnalyticEventParameter.superfan, Superfan},
            {EAnalyticEventParameter.battleRatio, BattleRatio}
        };

        return parameters.Union(GenericParameter)
                         .ToDictionary(k => k.Key, v => v.Value);
    }
}
