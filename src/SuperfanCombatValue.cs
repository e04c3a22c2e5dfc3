/*
 * Holds a superfan's combat stats, copied from its current rank on each data refresh, along with
 * the localized description of the combat skill named by the template.
 */
using com.garrarel.conman.combat.skill.type;
using com.garrarel.conman.inventory.superfan.type;
using com.garrarel.conman.inventory.superfan.type.rank;
using BelmeZa;
using UnityEngine;
public class SuperfanCombatValue : MonoBehaviour
{
    [HideInInspector] public Superfan Superfan;
    public int Strength;
    public double Speed;
    public int Block;
    public string CombatSkillDescription;
    private com.garrarel.conman.inventory.superfan.type.Superfan Template { get { return Superfan.Template; } }
    public int StartingStrength { get { return Template.rankList[0].strength; } }
    private void Awake()
    {
        Superfan = GetComponent<Superfan>();
    }
    public void Initialize()
    {
        // Searches all CombatSkill templates for the id named by the superfan template and uses
        // the first match.
        var skill = MonoSingleton<TemplateManager>.Instance.GetTemplateListByType<CombatSkill>().Find((template) => { return template.Id == Template.combatSkill; });
        CombatSkillDescription = MonoSingleton<LocalizationDriver>.Instance.GetStringOrElse(skill.descriptionLocalizationId);
    }
    public void UpdateData(SuperfanRank aRank)
    {
        Strength = aRank.strength;
        Speed = aRank.speed;
        Block = aRank.blockDamageMitigation;
    }
}
