/*
 * Reward item kinds stored as bytes. Every member except None carries a DooberAttribute built from
 * an empty first string, a name string and two boolean flags, so code reading the attribute finds
 * nothing on None.
 */
using UnityEngine;
using com.garrarel.conman.doober;

/// <summary>
/// Identifies the different kinds of reward items.
/// </summary>
public enum EDooberType : byte
{
    None = 0,
    /// <summary>
    /// The third argument is true on every tagged member, while the fourth is true only for
    /// SoftCurrency, HardCurrency, Experience and DamnBigCakeSlice and false for the other ten.
    /// </summary>
    [DooberAttribute("", "UI_icn_bills", true, true)]
    SoftCurrency,

    [DooberAttribute("", "UI_icn_comix_doober", true, true)]
    HardCurrency,

    [DooberAttribute("", "UI_ICO_doober_deco", true, false)]
    Decoration,

    [DooberAttribute("", "UI_ICO_superheroesBooth", true, false)]
    SuperfanButton,

    [DooberAttribute("", "UI_ICO_conBag_blue", true, false)]
    ConBag,

    [DooberAttribute("", "UI_ICO_conBag_gold", true, false)]
    GoldenConBag,

    [DooberAttribute("", "UI_ICO_XP", true, true)]
    Experience,

    [DooberAttribute("", "UI_ICO_JerrysMission_PhoneNumber", true, false)]
    PhoneNumber,

    [DooberAttribute("", "UI_ICO_JerrysMission_BourbonBall", true, false)]
    BourbonBall,

    [DooberAttribute("", "UI_ICO_JerrysMission_RoomKey", true, false)]
    BobbieRoomKey,

    [DooberAttribute("", "UI_ICO_genericAssetIcon", true, false)]
    ThemeBooth,

    [DooberAttribute("", "UI_ICO_pill_white_red", true, false)]
    SickGuyEventMedication,

    [DooberAttribute("", "UI_ICO_doober_Collectible", true, false)]
    Collectible,

    [DooberAttribute("", "UI_ICO_DamnBigCakeSlice", true, true)]
    DamnBigCakeSlice
}
