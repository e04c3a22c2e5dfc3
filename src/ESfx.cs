/// <summary>
/// Sfx names for use with AudioManager so we don't have to use a big bunch of hard coded strings
/// </summary>
public class ESfx
{
    /// <summary>
    /// Every key here is a const, so each value is copied into calling code when that code is
    /// compiled; changing a string takes effect only where callers are recompiled. It also means
    /// the keys can be used as switch cases and attribute arguments. None is the only entry whose
    /// value is not a copy of its field name: it is the upper-case "NONE".
    /// </summary>
    public const string None = "NONE";
    /// <summary>
    /// The fields up to sfx_ui_notificationCellphone form the ui-prefixed block. Each value repeats
    /// its field name letter for letter, so renaming a field does not change the key it holds, and
    /// both have to be edited together.
    /// </summary>
    public const string sfx_ui_genericPopup = "sfx_ui_genericPopup";
    public const string sfx_ui_genericselectButton = "sfx_ui_genericselectButton";
    public const string sfx_ui_genericClosePopup = "sfx_ui_genericClosePopup";
    public const string sfx_ui_rewardBubble = "sfx_ui_rewardBubble";
    public const string sfx_ui_alienInvasionAlert = "sfx_ui_alienInvasionAlert";
    public const string sfx_ui_genericEventAlert = "sfx_ui_genericEventAlert";
    public const string sfx_ui_selectExhibitor = "sfx_ui_selectExhibitor";
    public const string sfx_ui_selectScifi = "sfx_ui_selectScifi";
    public const string sfx_ui_selectFantasy = "sfx_ui_selectFantasy";
    public const string sfx_ui_selectSuperHeroes = "sfx_ui_selectSuperHeroes";
    public const string sfx_ui_selectHorror = "sfx_ui_selectHorror";
    public const string sfx_ui_selectGarbageBin = "sfx_ui_selectGarbageBin";
    public const string sfx_ui_selectToilets = "sfx_ui_selectToilets";
    /// <summary>
    /// Capitals inside a value, such as the S in SelectFoodBooths, are part of the key string. They
    /// are not normalised to match neighbouring entries.
    /// </summary>
    public const string sfx_ui_SelectFoodBooths = "sfx_ui_SelectFoodBooths";
    public const string sfx_ui_speedUpTask = "sfx_ui_speedUpTask";
    public const string sfx_ui_notificationCellphone = "sfx_ui_notificationCellphone";

    /// <summary>
    /// The in-game block runs to sfx_ui_selectVIPbooth. Its keys use the inGame prefix, except
    /// sfx_InGame_collect_doober, whose value has a capital I, and the two ui-prefixed keys at the
    /// end of the block.
    /// </summary>
    public const string sfx_inGame_collectSoftCurrency = "sfx_inGame_collectSoftCurrency";
    public const string sfx_inGame_collectHardCurrency = "sfx_inGame_collectHardCurrency";
    public const string sfx_inGame_spendSoftCurrency = "sfx_inGame_spendSoftCurrency";
    public const string sfx_inGame_spendHardCurrency = "sfx_inGame_spendHardCurrency";
    public const string sfx_inGame_squashCritter = "sfx_inGame_squashCritter";
    public const string sfx_inGame_moveBooth = "sfx_inGame_moveBooth";
    public const string sfx_inGame_hireStaff = "sfx_inGame_hireStaff";
    public const string sfx_inGame_hireVip = "sfx_inGame_hireVip";
    public const string sfx_inGame_tapConBag = "sfx_inGame_tapConBag";
    public const string sfx_inGame_conBag_subTotalUpdate = "sfx_inGame_conBag_subTotalUpdate";
    public const string sfx_inGame_ambianceCrowd = "sfx_inGame_ambianceCrowd";
    public const string sfx_inGame_securityWhistle = "sfx_inGame_securityWhistle";
    public const string sfx_inGame_securityScanner = "sfx_inGame_securityScanner";
    public const string sfx_inGame_attendeePuke = "sfx_inGame_attendeePuke";
    public const string sfx_inGame_toiletOverflowing = "sfx_inGame_toiletOverflowing";
    public const string sfx_InGame_collect_doober = "sfx_InGame_collect_doober";
    /// <summary>
    /// These two keys carry the ui prefix even though they sit in the in-game block. The prefix is
    /// part of the string, not derived from where the field is placed.
    /// </summary>
    public const string sfx_ui_selectEventBubble = "sfx_ui_selectEventBubble";
    public const string sfx_ui_selectVIPbooth = "sfx_ui_selectVIPbooth";

    /// <summary>
    /// The battle keys run to sfx_battle_AlienDefeated, and their casing varies from one key to the
    /// next (pickUphealth, AliensMeleeAttack).
    /// </summary>
    public const string sfx_battle_superfanAttack = "sfx_battle_superfanAttack";
    public const string sfx_battle_superfanReadyToAttack = "sfx_battle_superfanReadyToAttack";
    public const string sfx_battle_superfanTakeHit = "sfx_battle_superfanTakeHit";
    public const string sfx_battle_superfanDefend = "sfx_battle_superfanDefend";
    public const string sfx_battle_pickUpPowerOrbs = "sfx_battle_pickUpPowerOrbs";
    /// <summary>
    /// The three numbered meter keys and the Ready key are separate strings. No code here links
    /// them, so choosing among them by number is left to the caller.
    /// </summary>
    public const string sfx_battle_crowdPowerMeterState1 = "sfx_battle_crowdPowerMeterState1";
    public const string sfx_battle_crowdPowerMeterState2 = "sfx_battle_crowdPowerMeterState2";
    public const string sfx_battle_crowdPowerMeterState3 = "sfx_battle_crowdPowerMeterState3";
    public const string sfx_battle_crowdPowerMeterReady = "sfx_battle_crowdPowerMeterReady";
    public const string sfx_battle_pickUphealth = "sfx_battle_pickUphealth";
    public const string sfx_battle_AliensMeleeAttack = "sfx_battle_AliensMeleeAttack";
    public const string sfx_battle_AliensLaserRifleAttack = "sfx_battle_AliensLaserRifleAttack";
    public const string sfx_battle_AlienPulseWaveAttack = "sfx_battle_AlienPulseWaveAttack";
    public const string sfx_battle_AlienMissileAttack = "sfx_battle_AlienMissileAttack";
    public const string sfx_battle_AlienLargeBeamAttack = "sfx_battle_AlienLargeBeamAttack";
    public const string sfx_battle_AlienGasAttack = "sfx_battle_AlienGasAttack";
    public const string sfx_battle_AlienDefeated = "sfx_battle_AlienDefeated";

    /// <summary>
    /// Each superfan power key adds the power's name to the sfx_SuperfanPower_ prefix. The last key
    /// joins its words with underscores.
    /// </summary>
    public const string sfx_SuperfanPower_LeadStorm = "sfx_SuperfanPower_LeadStorm";
    public const string sfx_SuperfanPower_BerserkerFury = "sfx_SuperfanPower_BerserkerFury";
    public const string sfx_SuperfanPower_HammerThrow = "sfx_SuperfanPower_HammerThrow";
    public const string sfx_SuperfanPower_Thorns = "sfx_SuperfanPower_Thorns";
    public const string sfx_SuperfanPower_BeamBlast = "sfx_SuperfanPower_BeamBlast";
    public const string sfx_SuperfanPower_TouchOfDeath = "sfx_SuperfanPower_TouchOfDeath";
    public const string sfx_SuperfanPower_ThunderAndLightning = "sfx_SuperfanPower_ThunderAndLightning";
    public const string sfx_SuperfanPower_MissileStrike = "sfx_SuperfanPower_MissileStrike";
    public const string sfx_SuperfanPower_MindChoke = "sfx_SuperfanPower_MindChoke";
    public const string sfx_SuperfanPower_VenomFangs = "sfx_SuperfanPower_VenomFangs";
    public const string sfx_SuperfanPower_ProtegoMaxima = "sfx_SuperfanPower_ProtegoMaxima";
    public const string sfx_SuperfanPower_Back_from_the_dead = "sfx_SuperfanPower_Back_from_the_dead";

    /// <summary>
    /// These two keys have no sfx_ prefix, so code that filters or builds keys by that prefix would
    /// not match them.
    /// </summary>
    public const string ConMan_bus_arrive = "ConMan_bus_arrive";
    public const string ConMan_bus_depart = "ConMan_bus_depart";
}
