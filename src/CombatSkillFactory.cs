/*
 * Turns a skill template into the action data that combat actions run, fixing values to the
 * performer's rank. The general overload checks the template's runtime type in a fixed order and
 * hands it to a typed overload. A template that matches none of the types, including null, becomes
 * InvalidCombatActionData. Most typed overloads read per-rank lists and clamp a rank past the end
 * to the last entry. Some evaluate formula strings right away through NCalcUtil, while others pass
 * the formula strings on unevaluated. Only the melee path receives the optional forced target.
 */
using com.garrarel.conman.combat.skill.type;
using System.Collections.Generic;

public static class CombatSkillFactory
{
    public static AbstractCombatActionData CreateSkillData(CombatTeamMember aPerformer, CombatSkill aTemplate, CombatTeamMember aTarget = null)
    {
        // Type tests run in the order listed, so if one template type derives from another listed
        // earlier, the earlier branch handles it.
        if (aTemplate is MeleeAttack meleeAttack)
        {
            return CreateSkillData(aPerformer, meleeAttack, aTarget);
        }
        if (aTemplate is MindChoke mindChoke)
        {
            return CreateSkillData(aPerformer, mindChoke);
        }
        if (aTemplate is LeadStorm leadStorm)
        {
            return CreateSkillData(aPerformer, leadStorm);
        }
        if (aTemplate is ProtexusMaximus protexusMaximus)
        {
            return CreateSkillData(aPerformer, protexusMaximus);
        }
        if (aTemplate is BerserkerFury berserkerFury)
        {
            return CreateSkillData(aPerformer, berserkerFury);
        }
        if (aTemplate is VenomCleave venomCleave)
        {
            return CreateSkillData(aPerformer, venomCleave);
        }
        if (aTemplate is HammerThrow hammerThrow)
        {
            return CreateSkillData(aPerformer, hammerThrow);
        }
        if (aTemplate is Thorns thorns)
        {
            return CreateSkillData(aPerformer, thorns);
        }
        if (aTemplate is ThunderSolo thunderSolo)
        {
            return CreateSkillData(aPerformer, thunderSolo);
        }
        if (aTemplate is BeamBlast beamBlast)
        {
            return CreateSkillData(aPerformer, beamBlast);
        }
        if (aTemplate is Arisen arisen)
        {
            return CreateSkillData(aPerformer, arisen);
        }
        if (aTemplate is BombBlitz bombBlitz)
        {
            return CreateSkillData(aPerformer, bombBlitz);
        }
        if (aTemplate is TouchOfDeath touchOfDeath)
        {
            return CreateSkillData(aPerformer, touchOfDeath);
        }
        if (aTemplate is TeripianWaveAttack teripianWaveAttack)
        {
            return CreateSkillData(aPerformer, teripianWaveAttack);
        }
        if (aTemplate is OdranBeamAttack odranBeamAttack)
        {
            return CreateSkillData(aPerformer, odranBeamAttack);
        }
        // Unknown templates still produce data carrying the performer, so the caller always gets a
        // result and never null.
        return new InvalidCombatActionData()
        {
            Performer = aPerformer,
        };
    }

    /// <summary>
    /// A performer marked as ranged gets ranged attack data from the same melee template. Both
    /// kinds copy the target type and damage formula and pass aTarget through as the forced target.
    /// </summary>
    public static BasicDamageAttack CreateSkillData(CombatTeamMember aPerformer, MeleeAttack aTemplate, CombatTeamMember aTarget)
    {
        if (aPerformer.IsRanged)
        {
            return new RangedAttackActionData
            {
                Performer = aPerformer,
                TargetType = (ECombatTargetType) aTemplate.targetType,
                DamageFormula = aTemplate.damageFormula,
                ForcedTarget = aTarget,
            };
        }

        return new MeleeAttackActionData
        {
            Performer = aPerformer,
            TargetType = (ECombatTargetType) aTemplate.targetType,
            DamageFormula = aTemplate.damageFormula,
            ForcedTarget = aTarget,
        };
    }

    public static MindChokeData CreateSkillData(CombatTeamMember aPerformer, MindChoke aTemplate)
    {
        // Ranks past the end of the list reuse its last entry: rank 5 with three entries reads
        // index 2. The list must hold at least one entry, and a negative rank is not clamped.
        var rank = aPerformer.Rank;
        List<string> incapacitationList = aTemplate.incapacitationDuration;

        if (rank >= incapacitationList.Count)
        {
            rank = incapacitationList.Count - 1;
        }

        return new MindChokeData
        {
            Performer = aPerformer,
            TargetType = (ECombatTargetType) aTemplate.targetType,
            IncapacitationDuration = NCalcUtil.EvaluateFloat(incapacitationList[rank])
        };
    }
    /// <summary>
    /// The hit count is a plain integer for each rank, so it is copied as is; BerserkerFury below
    /// follows the same pattern.
    /// </summary>
    public static LeadStormData CreateSkillData(CombatTeamMember aPerformer, LeadStorm aTemplate)
    {
        var rank = aPerformer.Rank;
        List<int> hitsList = aTemplate.hitsPerRankList;

        if (rank >= hitsList.Count)
        {
            rank = hitsList.Count - 1;
        }

        return new LeadStormData
        {
            Performer = aPerformer,
            TargetType = (ECombatTargetType) aTemplate.targetType,
            DamageFormula = aTemplate.damageFormula,
            Hits = hitsList[rank],
        };
    }
    public static ProtexusMaximusData CreateSkillData(CombatTeamMember aPerformer, ProtexusMaximus aTemplate)
    {
        var rank = aPerformer.Rank;
        List<string> healingPercentageList = aTemplate.healingFormula;

        if (rank >= healingPercentageList.Count)
        {
            rank = healingPercentageList.Count - 1;
        }

        // The healing value is evaluated from the rank's formula, clamped the same way as the
        // other lists.
        return new ProtexusMaximusData
        {
            Performer = aPerformer,
            TargetType = (ECombatTargetType) aTemplate.targetType,
            HealingPercentage = NCalcUtil.EvaluateFloat(healingPercentageList[rank])
        };
    }
    public static BerserkerFuryData CreateSkillData(CombatTeamMember aPerformer, BerserkerFury aTemplate)
    {
        var rank = aPerformer.Rank;
        List<int> hitsList = aTemplate.hitsPerRankList;

        if (rank >= hitsList.Count)
        {
            rank = hitsList.Count - 1;
        }

        return new BerserkerFuryData
        {
            Performer = aPerformer,
            TargetType = (ECombatTargetType) aTemplate.targetType,
            DamageFormula = aTemplate.damageFormula,
            Hits = hitsList[rank],
        };
    }

    public static VenomCleaveData CreateSkillData(CombatTeamMember aPerformer, VenomCleave aTemplate)
    {
        var rank = aPerformer.Rank;
        // Only the poison damage list sets the clamp, and the same rank then indexes the duration
        // and interval lists, so all three lists are read at that one index.
        var poisonDamageList = aTemplate.poisonDamageFormula;
        if (rank >= poisonDamageList.Count)
        {
            rank = poisonDamageList.Count - 1;
        }

        return new VenomCleaveData
        {
            Performer = aPerformer,
            TargetType = (ECombatTargetType) aTemplate.targetType,
            HealthPercentageLostPerTick = NCalcUtil.EvaluateFloat(poisonDamageList[rank]),
            TotalPoisonTicks = NCalcUtil.Evaluate(aTemplate.poisonDurationFormula[rank]),
            TicksInterval = NCalcUtil.EvaluateFloat(aTemplate.tickIntervalFormula[rank]),
            IsFirstTimeOnApply = aTemplate.tickWhenApplied,
        };
    }
    /// <summary>
    /// Hammer Throw, Thorns, Beam Blast and the two enemy wave and beam attacks do not depend on
    /// rank: they copy the target type and the raw damage formula.
    /// </summary>
    public static HammerThrowData CreateSkillData(CombatTeamMember aPerformer, HammerThrow aTemplate)
    {
        return new HammerThrowData
        {
            Performer = aPerformer,
            TargetType = (ECombatTargetType) aTemplate.targetType,
            DamageFormula = aTemplate.damageFormula
        };
    }
    public static ThornsData CreateSkillData(CombatTeamMember aPerformer, Thorns aTemplate)
    {
        return new ThornsData
        {
            Performer = aPerformer,
            TargetType = (ECombatTargetType) aTemplate.targetType,
            DamageFormula = aTemplate.damageFormula
        };
    }
    public static ThunderSoloData CreateSkillData(CombatTeamMember aPerformer, ThunderSolo aTemplate)
    {
        var rank = aPerformer.Rank;
        var speedIncreaseList  = aTemplate.speedIncreaseFormula;

        if (rank >= speedIncreaseList.Count)
        {
            rank = speedIncreaseList.Count - 1;
        }

        // Both strings are passed unevaluated for the rank, and the duration list is read at the
        // index that the speed list clamped.
        return new ThunderSoloData
        {
            Performer = aPerformer,
            TargetType = (ECombatTargetType) aTemplate.targetType,
            SpeedIncreaseFormula = speedIncreaseList[rank],
            DurationFormula = aTemplate.durationFormula[rank],
        };
    }
    public static BeamBlastData CreateSkillData(CombatTeamMember aPerformer, BeamBlast aTemplate)
    {
        return new BeamBlastData
        {
            Performer = aPerformer,
            TargetType = (ECombatTargetType) aTemplate.targetType,
            DamageFormula = aTemplate.damageFormula
        };
    }
    public static ArisenData CreateSkillData(CombatTeamMember aPerformer, Arisen aTemplate)
    {
        var rank = aPerformer.Rank;
        // The restoration formula stays a string, left for the action to evaluate.
        List<string> formula  = aTemplate.restorationFormula;

        if (rank >= formula.Count)
        {
            rank = formula.Count - 1;
        }

        return new ArisenData
        {
            Performer = aPerformer,
            TargetType = (ECombatTargetType) aTemplate.targetType,
            HealthPercentFormula = formula[rank]
        };
    }
    public static BombBlitzData CreateSkillData(CombatTeamMember aPerformer, BombBlitz aTemplate)
    {
        var rank = aPerformer.Rank;
        var formula  = aTemplate.damageFormula;

        if (rank >= formula.Count)
        {
            rank = formula.Count - 1;
        }

        return new BombBlitzData
        {
            Performer = aPerformer,
            TargetType = (ECombatTargetType) aTemplate.targetType,
            DamageFormula = aTemplate.damageFormula[rank]
        };
    }
    public static TouchOfDeathData CreateSkillData(CombatTeamMember aPerformer, TouchOfDeath aTemplate)
    {
        var rank = aPerformer.Rank;
        List<double> healthPercentage = aTemplate.healthPercentageAfterAttackList;

        if (rank >= healthPercentage.Count)
        {
            rank = healthPercentage.Count - 1;
        }

        return new TouchOfDeathData
        {
            Performer = aPerformer,
            TargetType = (ECombatTargetType) aTemplate.targetType,
            HealthPercentageAfterAttack = (float)(healthPercentage[rank] / 100)
        };
    }
    public static TeripianWaveAttackData CreateSkillData(CombatTeamMember aPerformer, TeripianWaveAttack aTemplate)
    {
        return new TeripianWaveAttackData
        {
            Performer = aPerformer,
            TargetType = (ECombatTargetType) aTemplate.targetType,
            DamageFormula = aTemplate.damageFormula,
        };
    }
    public static OdranBeamAttackData CreateSkillData(CombatTeamMember aPerformer, OdranBeamAttack aTemplate)
    {
        return new OdranBeamAttackData
        {
            Performer = aPerformer,
            TargetType = (ECombatTargetType) aTemplate.targetType,
            DamageFormula = aTemplate.damageFormula,
        };
    }
}
