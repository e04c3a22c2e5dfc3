/// <summary>
/// Holds string identifiers for voice-over lines as public constants, grouped under header comments
/// by the character who speaks them, with each value spelled exactly like its constant's name. The
/// class has no fields, methods or state beyond these constants, and callers read them through the
/// type name. Because they are `const`, the compiler copies each value into every calling assembly
/// at build time, so changing a value reaches other assemblies only after they are rebuilt. Most
/// names are a character prefix followed by an event suffix, and several suffixes repeat across
/// groups.
/// </summary>
public class EVoiceOver
{

	// Character: (none)
	public const string none = "none";

	// Character: WRAY
	public const string wray_dialogue_reaction_happy = "wray_dialogue_reaction_happy";
	/// <summary>
	/// Wray, Karen, Jerry and Jack each have eight dialogue reaction constants, running from happy
	/// through sad. The values keep the spellings "disapointed" and "suprprised" letter for letter,
	/// so any code that compares these strings or builds them from parts must use those exact
	/// letters.
	/// </summary>
	public const string wray_dialogue_reaction_angry = "wray_dialogue_reaction_angry";
	public const string wray_dialogue_reaction_disapointed = "wray_dialogue_reaction_disapointed";
	public const string wray_dialogue_reaction_puzzled = "wray_dialogue_reaction_puzzled";
	public const string wray_dialogue_reaction_chuckle = "wray_dialogue_reaction_chuckle";
	public const string wray_dialogue_reaction_laugh = "wray_dialogue_reaction_laugh";
	public const string wray_dialogue_reaction_suprprised = "wray_dialogue_reaction_suprprised";
	public const string wray_dialogue_reaction_sad = "wray_dialogue_reaction_sad";
	/// <summary>
	/// `wray_booth_selection` sits in Wray's group and not in the Booths group at the end of the
	/// class. A search through only the Booths group will miss it.
	/// </summary>
	public const string wray_booth_selection = "wray_booth_selection";
	public const string wray_con_bag = "wray_con_bag";
	/// <summary>
	/// This is the only fever mode constant with a "_line" suffix. The generic male and female
	/// groups name theirs `generic_male_fever_mode` and `generic_female_fever_mode`, so the suffix
	/// differs by group.
	/// </summary>
	public const string wray_fever_mode_line = "wray_fever_mode_line";
	/// <summary>
	/// The five `combat_superfan` constants name Wray's own combat actions: attack, hurt, heal,
	/// defend and power ability ready. The knocked-out constant that follows names an event
	/// involving an alien, but it still carries Wray's prefix.
	/// </summary>
	public const string wray_combat_superfan_perform_attack = "wray_combat_superfan_perform_attack";
	public const string wray_combat_superfan_hurt = "wray_combat_superfan_hurt";
	public const string wray_combat_superfan_heal = "wray_combat_superfan_heal";
	public const string wray_combat_superfan_defend = "wray_combat_superfan_defend";
	public const string wray_combat_superfan_power_ability_ready = "wray_combat_superfan_power_ability_ready";
	public const string wray_combat_alien_knocked_out = "wray_combat_alien_knocked_out";
	public const string wray_toilet_overflowing = "wray_toilet_overflowing";

	// Character: Karen
	public const string karen_dialogue_reaction_happy = "karen_dialogue_reaction_happy";
	/// <summary>
	/// Karen's reaction suffixes match Wray's exactly, including both unusual spellings, so a key
	/// formed as "karen_" plus one of Wray's suffixes finds a constant here.
	/// </summary>
	public const string karen_dialogue_reaction_angry = "karen_dialogue_reaction_angry";
	public const string karen_dialogue_reaction_disapointed = "karen_dialogue_reaction_disapointed";
	public const string karen_dialogue_reaction_puzzled = "karen_dialogue_reaction_puzzled";
	public const string karen_dialogue_reaction_chuckle = "karen_dialogue_reaction_chuckle";
	public const string karen_dialogue_reaction_laugh = "karen_dialogue_reaction_laugh";
	public const string karen_dialogue_reaction_suprprised = "karen_dialogue_reaction_suprprised";
	public const string karen_dialogue_reaction_sad = "karen_dialogue_reaction_sad";
	public const string karen_selection_on_floor = "karen_selection_on_floor";
	/// <summary>
	/// The five status constants run in the order great, good, neutral, bad, worst. Nothing in this
	/// class ties them to numbers or thresholds, so any rule that picks one from a score has to be
	/// written outside these constants.
	/// </summary>
	public const string karen_convention_status_great = "karen_convention_status_great";
	public const string karen_convention_status_good = "karen_convention_status_good";
	public const string karen_convention_status_neutral = "karen_convention_status_neutral";
	public const string karen_convention_status_bad = "karen_convention_status_bad";
	public const string karen_convention_status_worst = "karen_convention_status_worst";
	/// <summary>
	/// There are ten `karen_convention_tips_` constants, running from restroom to alien_alert.
	/// </summary>
	public const string karen_convention_tips_restroom = "karen_convention_tips_restroom";
	public const string karen_convention_tips_janitor = "karen_convention_tips_janitor";
	public const string karen_convention_tips_rats = "karen_convention_tips_rats";
	public const string karen_convention_tips_trash = "karen_convention_tips_trash";
	public const string karen_convention_tips_security = "karen_convention_tips_security";
	public const string karen_convention_tips_streaker = "karen_convention_tips_streaker";
	public const string karen_convention_tips_fire = "karen_convention_tips_fire";
	public const string karen_convention_tips_fix = "karen_convention_tips_fix";
	public const string karen_convention_tips_poor = "karen_convention_tips_poor";
	public const string karen_convention_tips_alien_alert = "karen_convention_tips_alien_alert";
	/// <summary>
	/// `karen_streaker` is a separate value from `karen_convention_tips_streaker`, so the two are
	/// distinct keys and one cannot stand in for the other.
	/// </summary>
	public const string karen_streaker = "karen_streaker";

	// Character: Jerry
	public const string jerry_dialogue_reaction_happy = "jerry_dialogue_reaction_happy";
	/// <summary>
	/// Jerry's group spells the surprised reaction "surprised", while Wray, Karen and Jack use
	/// "suprprised". A key built from another character's suffix will therefore not match Jerry's
	/// surprised constant.
	/// </summary>
	public const string jerry_dialogue_reaction_angry = "jerry_dialogue_reaction_angry";
	public const string jerry_dialogue_reaction_disapointed = "jerry_dialogue_reaction_disapointed";
	public const string jerry_dialogue_reaction_puzzled = "jerry_dialogue_reaction_puzzled";
	public const string jerry_dialogue_reaction_chuckle = "jerry_dialogue_reaction_chuckle";
	public const string jerry_dialogue_reaction_laugh = "jerry_dialogue_reaction_laugh";
	public const string jerry_dialogue_reaction_surprised = "jerry_dialogue_reaction_surprised";
	public const string jerry_dialogue_reaction_sad = "jerry_dialogue_reaction_sad";
	public const string jerry_selection_on_floor = "jerry_selection_on_floor";
	/// <summary>
	/// Jerry is the only character here with mission screen and mission complete constants.
	/// </summary>
	public const string jerry_mission_screen_comment = "jerry_mission_screen_comment";
	public const string jerry_mission_complete = "jerry_mission_complete";
	/// <summary>
	/// Jerry's battle constants open with a start line and a superfan win and lose pair.
	/// </summary>
	public const string jerry_battle_start = "jerry_battle_start";
	public const string jerry_battle_superfan_win = "jerry_battle_superfan_win";
	public const string jerry_battle_superfan_lose = "jerry_battle_superfan_lose";
	/// <summary>
	/// The twelve constants from here through `jerry_battle_death_blow` each carry a different
	/// ability name as their suffix. This class defines no list or enum that pairs those names with
	/// anything else, so adding an ability means adding a constant here by hand.
	/// </summary>
	public const string jerry_battle_mind_choke = "jerry_battle_mind_choke";
	public const string jerry_battle_lead_storm = "jerry_battle_lead_storm";
	public const string jerry_battle_protexus_maximus = "jerry_battle_protexus_maximus";
	public const string jerry_battle_berserker_anger = "jerry_battle_berserker_anger";
	public const string jerry_battle_venom_cleave = "jerry_battle_venom_cleave";
	public const string jerry_battle_the_closing_line = "jerry_battle_the_closing_line";
	public const string jerry_battle_sharp_roots = "jerry_battle_sharp_roots";
	public const string jerry_battle_thunder_solo = "jerry_battle_thunder_solo";
	public const string jerry_battle_radiant_blast = "jerry_battle_radiant_blast";
	public const string jerry_battle_arisen = "jerry_battle_arisen";
	public const string jerry_battle_bomb_blitz = "jerry_battle_bomb_blitz";
	public const string jerry_battle_death_blow = "jerry_battle_death_blow";

	// Character: Jack
	public const string jack_dialogue_reaction_happy = "jack_dialogue_reaction_happy";
	/// <summary>
	/// Jack's reaction set uses the same suffixes and spellings as Wray's and Karen's.
	/// </summary>
	public const string jack_dialogue_reaction_angry = "jack_dialogue_reaction_angry";
	public const string jack_dialogue_reaction_disapointed = "jack_dialogue_reaction_disapointed";
	public const string jack_dialogue_reaction_puzzled = "jack_dialogue_reaction_puzzled";
	public const string jack_dialogue_reaction_chuckle = "jack_dialogue_reaction_chuckle";
	public const string jack_dialogue_reaction_laugh = "jack_dialogue_reaction_laugh";
	public const string jack_dialogue_reaction_suprprised = "jack_dialogue_reaction_suprprised";
	public const string jack_dialogue_reaction_sad = "jack_dialogue_reaction_sad";
	public const string jack_con_bag = "jack_con_bag";
	public const string jack_level_up_comment = "jack_level_up_comment";
	/// <summary>
	/// The value of `jack_signing_coment` is spelled with one "m" in "coment", and callers must
	/// match that spelling exactly.
	/// </summary>
	public const string jack_signing_coment = "jack_signing_coment";

	// Character: Maintenance
	public const string maintenance_male_hired = "maintenance_male_hired";
	/// <summary>
	/// Male maintenance has three separate assignment constants, one each for garbage, toilet and
	/// vomit. Female maintenance has a single `task_assigned`. Code that picks a line by gender has
	/// to cope with these two different shapes.
	/// </summary>
	public const string maintenance_male_garbage_assigned = "maintenance_male_garbage_assigned";
	public const string maintenance_male_toilet_assigned = "maintenance_male_toilet_assigned";
	public const string maintenance_male_vomit_assigned = "maintenance_male_vomit_assigned";
	public const string maintenance_male_task_completed = "maintenance_male_task_completed";

	// Character: Female Maintenance
	public const string maintenance_female_hired = "maintenance_female_hired";
	/// <summary>
	/// Female maintenance keeps only the hired, assigned and completed trio, the same three
	/// suffixes used by security and both promo groups.
	/// </summary>
	public const string maintenance_female_task_assigned = "maintenance_female_task_assigned";
	public const string maintenance_female_task_completed = "maintenance_female_task_completed";

	// Character: Security
	public const string security_male_hired = "security_male_hired";
	/// <summary>
	/// Security appears only with a male prefix, and there is no female security group in this
	/// class.
	/// </summary>
	public const string security_male_task_assigned = "security_male_task_assigned";
	public const string security_male_task_completed = "security_male_task_completed";

	// Character: Promo Model Female
	public const string promo_female_hired = "promo_female_hired";
	/// <summary>
	/// The promo groups for both genders use identical hired, task_assigned and task_completed
	/// suffixes, so the two differ only in their prefix.
	/// </summary>
	public const string promo_female_task_assigned = "promo_female_task_assigned";
	public const string promo_female_task_completed = "promo_female_task_completed";

	// Character: Promo Model Male
	public const string promo_male_hired = "promo_male_hired";
	public const string promo_male_task_assigned = "promo_male_task_assigned";
	public const string promo_male_task_completed = "promo_male_task_completed";

	// Character: generic_male
	public const string generic_male_hungry = "generic_male_hungry";
	/// <summary>
	/// The generic male group has fifteen constants and the generic female group has ten. The first
	/// ten suffixes of the male group match the female group one for one.
	/// </summary>
	public const string generic_male_bladder = "generic_male_bladder";
	public const string generic_male_garbage_disgusted = "generic_male_garbage_disgusted";
	public const string generic_male_critters = "generic_male_critters";
	public const string generic_male_puke = "generic_male_puke";
	public const string generic_male_scared = "generic_male_scared";
	/// <summary>
	/// The three cheer constants name Wray, Jack and Jerry, and the female group has the same
	/// three.
	/// </summary>
	public const string generic_male_cheer_wray = "generic_male_cheer_wray";
	public const string generic_male_cheer_jack = "generic_male_cheer_jack";
	public const string generic_male_cheer_jerry = "generic_male_cheer_jerry";
	public const string generic_male_fever_mode = "generic_male_fever_mode";
	/// <summary>
	/// The five appreciation constants, exhibitor and four genre ones, exist only with the generic
	/// male prefix, so there is no female counterpart for any of these suffixes.
	/// </summary>
	public const string generic_male_exhibitor_appreciation = "generic_male_exhibitor_appreciation";
	public const string generic_male_fantasy_appreciation = "generic_male_fantasy_appreciation";
	public const string generic_male_scifi_appreciation = "generic_male_scifi_appreciation";
	public const string generic_male_horror_appreciation = "generic_male_horror_appreciation";
	public const string generic_male_super_appreciation = "generic_male_super_appreciation";

	// Character: generic_female
	public const string generic_female_hungry = "generic_female_hungry";
	/// <summary>
	/// The generic female group ends after fever_mode and carries none of the appreciation keys
	/// listed above.
	/// </summary>
	public const string generic_female_bladder = "generic_female_bladder";
	public const string generic_female_garbage_disgusted = "generic_female_garbage_disgusted";
	public const string generic_female_critters = "generic_female_critters";
	public const string generic_female_puke = "generic_female_puke";
	public const string generic_female_scared = "generic_female_scared";
	public const string generic_female_cheer_wray = "generic_female_cheer_wray";
	public const string generic_female_cheer_jack = "generic_female_cheer_jack";
	public const string generic_female_cheer_jerry = "generic_female_cheer_jerry";
	public const string generic_female_fever_mode = "generic_female_fever_mode";

	// Character: Lord of seth
	public const string lord_of_seth_get_hit = "lord_of_seth_get_hit";
	/// <summary>
	/// Twelve characters, from Lord of seth through Tarra Tino, each have the same four suffixes:
	/// get_hit, attack, power_ability and koed. Multi-word names are joined with underscores, for
	/// example "flamming_a_hoal" and "assistant_principal_lewis".
	/// </summary>
	public const string lord_of_seth_attack = "lord_of_seth_attack";
	public const string lord_of_seth_power_ability = "lord_of_seth_power_ability";
	public const string lord_of_seth_koed = "lord_of_seth_koed";

	// Character: Rusty Pants
	public const string rusty_pants_get_hit = "rusty_pants_get_hit";
	public const string rusty_pants_attack = "rusty_pants_attack";
	public const string rusty_pants_power_ability = "rusty_pants_power_ability";
	public const string rusty_pants_koed = "rusty_pants_koed";

	// Character: Glenn Smeary
	public const string glenn_smeary_get_hit = "glenn_smeary_get_hit";
	public const string glenn_smeary_attack = "glenn_smeary_attack";
	public const string glenn_smeary_power_ability = "glenn_smeary_power_ability";
	public const string glenn_smeary_koed = "glenn_smeary_koed";

	// Character: Flamming A'Hoal
	public const string flamming_a_hoal_get_hit = "flamming_a_hoal_get_hit";
	/// <summary>
	/// The apostrophe in the header's character name becomes an underscore in these values.
	/// </summary>
	public const string flamming_a_hoal_attack = "flamming_a_hoal_attack";
	public const string flamming_a_hoal_power_ability = "flamming_a_hoal_power_ability";
	public const string flamming_a_hoal_koed = "flamming_a_hoal_koed";

	// Character: Assistant Principal Lewis
	public const string assistant_principal_lewis_get_hit = "assistant_principal_lewis_get_hit";
	public const string assistant_principal_lewis_attack = "assistant_principal_lewis_attack";
	public const string assistant_principal_lewis_power_ability = "assistant_principal_lewis_power_ability";
	public const string assistant_principal_lewis_koed = "assistant_principal_lewis_koed";

	// Character: Prelene
	public const string prelene_get_hit = "prelene_get_hit";
	public const string prelene_attack = "prelene_attack";
	public const string prelene_power_ability = "prelene_power_ability";
	public const string prelene_koed = "prelene_koed";

	// Character: Brandy
	public const string brandy_get_hit = "brandy_get_hit";
	public const string brandy_attack = "brandy_attack";
	public const string brandy_power_ability = "brandy_power_ability";
	public const string brandy_koed = "brandy_koed";

	// Character: Barrie
	public const string barrie_get_hit = "barrie_get_hit";
	public const string barrie_attack = "barrie_attack";
	public const string barrie_power_ability = "barrie_power_ability";
	public const string barrie_koed = "barrie_koed";

	// Character: Jessica
	public const string jessica_get_hit = "jessica_get_hit";
	public const string jessica_attack = "jessica_attack";
	public const string jessica_power_ability = "jessica_power_ability";
	public const string jessica_koed = "jessica_koed";

	// Character: Sakura
	public const string sakura_get_hit = "sakura_get_hit";
	public const string sakura_attack = "sakura_attack";
	public const string sakura_power_ability = "sakura_power_ability";
	public const string sakura_koed = "sakura_koed";

	// Character: Richard Trimmings
	public const string richard_trimmings_get_hit = "richard_trimmings_get_hit";
	public const string richard_trimmings_attack = "richard_trimmings_attack";
	public const string richard_trimmings_power_ability = "richard_trimmings_power_ability";
	public const string richard_trimmings_koed = "richard_trimmings_koed";

	// Character: Tarra Tino
	public const string tarra_tino_get_hit = "tarra_tino_get_hit";
	public const string tarra_tino_attack = "tarra_tino_attack";
	public const string tarra_tino_power_ability = "tarra_tino_power_ability";
	public const string tarra_tino_koed = "tarra_tino_koed";

	// Character: Corpolian
	public const string corpolian_get_hit = "corpolian_get_hit";
	/// <summary>
	/// Corpolian, Capuli and Terapian each have get_hit, attack and koed but no power_ability
	/// constant. A key built with that suffix for any of these three has no matching constant here.
	/// </summary>
	public const string corpolian_attack = "corpolian_attack";
	public const string corpolian_koed = "corpolian_koed";

	// Character: Capuli
	public const string capuli_get_hit = "capuli_get_hit";
	public const string capuli_attack = "capuli_attack";
	public const string capuli_koed = "capuli_koed";

	// Character: Terapian
	public const string terapian_get_hit = "terapian_get_hit";
	public const string terapian_attack = "terapian_attack";
	public const string terapian_koed = "terapian_koed";

	// Character: Odran
	public const string odran_get_hit = "odran_get_hit";
	/// <summary>
	/// Odran has no plain `attack` constant. It has three attack constants instead, for laser beam,
	/// missiles and gas, each between get_hit and koed.
	/// </summary>
	public const string odran_laser_beam_attack = "odran_laser_beam_attack";
	public const string odran_missiles_attack = "odran_missiles_attack";
	public const string odran_gas_attack = "odran_gas_attack";
	public const string odran_koed = "odran_koed";

	// Character: Booths
	public const string brenda_booth_selection = "brenda_booth_selection";
	/// <summary>
	/// The Booths group holds four selection constants whose prefixes (brenda, dawn, stutter,
	/// tiffany) have no character group of their own in this class.
	/// </summary>
	public const string dawn_booth_selection = "dawn_booth_selection";
	public const string stutter_booth_selection = "stutter_booth_selection";
	public const string tiffany_booth_selection = "tiffany_booth_selection";
}
