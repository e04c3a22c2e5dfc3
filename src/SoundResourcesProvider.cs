/*
 * Produces the asset bundle names for the music, sound effects and voice-over that convention,
 * combat and dialog need. Each public method builds its list on the first call and returns the
 * same cached list afterwards. Voice-over names are localized by inserting the current language's
 * short code. Sets flagged as shared across languages use "any" instead.
 */
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;

public class SoundResourcesProvider : MonoBehaviour
{
    private const string MusicAssetBundleFormat = "music/{0}";
    private const string SfxAssetBundleFormat = "sfx/{0}";
    private const string VOAssetBundleFormat = "vo/{0}/{1}";
    private const string AnyLocalization = "any";

    private const string CombatVO = "combat/{0}";
    private const string ConventionVO = "convention/{0}";
    private const string DialogVO = "dialog/{0}";

    /// <summary>
    /// Filled lazily by the getters below. A caller that modifies a returned list changes what
    /// later calls return.
    /// </summary>
    private List<string> mConventionAssetBundleList;
    private List<string> mCombatAssetBundleList;
    private List<string> mDialogAssetBundleList;

    private static string GetMusicAssetBundleName(string aMusic)
    {
        // For "fever" this gives "music/fever".
        return string.Format(MusicAssetBundleFormat, aMusic);
    }

    private static string GetSfxAssetBundleName(string aSfx)
    {
        return string.Format(SfxAssetBundleFormat, aSfx);
    }

    private static string GetVOAssetBundleName(string aCategory, string aVO, bool aAnyLocalization = false)
    {
        // aCategory is itself a format such as "combat/{0}", so CombatVO with "wray" gives
        // "combat/wray".
        var VOFolder = string.Format(aCategory, aVO);
        var localizationFolder = aAnyLocalization ? AnyLocalization : MonoSingleton<LocalizationDriver>.Instance.Language.ToShortCode();
        // With short code "en" the result is "vo/en/combat/wray"; with aAnyLocalization set it is
        // "vo/any/combat/wray".
        return string.Format(VOAssetBundleFormat, localizationFolder, VOFolder);
    }

    public List<string> GetConventionAssetBundleList()
    {
        // The language is read only while the list is built, so a language change after the first
        // call does not show in the cached names.
        return mConventionAssetBundleList ?? (mConventionAssetBundleList = new List<string>{
                GetMusicAssetBundleName("convention"),
                GetMusicAssetBundleName("convention_vox"),
                GetMusicAssetBundleName("fever"),
                GetMusicAssetBundleName("level_up"),
                GetMusicAssetBundleName("combat"),

                GetSfxAssetBundleName("convention"),
                GetSfxAssetBundleName("ui"),

                GetVOAssetBundleName(ConventionVO, "alien", true),
                GetVOAssetBundleName(ConventionVO, "superfan", true),
                GetVOAssetBundleName(ConventionVO, "staff/female"),
                GetVOAssetBundleName(ConventionVO, "staff/male"),
                GetVOAssetBundleName(ConventionVO, "attendant/female"),
                GetVOAssetBundleName(ConventionVO, "attendant/male"),
                GetVOAssetBundleName(ConventionVO, "jack"),
                GetVOAssetBundleName(ConventionVO, "jerry"),
                GetVOAssetBundleName(ConventionVO, "karen"),
                GetVOAssetBundleName(ConventionVO, "wray"),
            });
    }

    public List<string> GetCombatAssetBundleList()
    {
        return mCombatAssetBundleList ?? (mCombatAssetBundleList = new List<string>{
                GetVOAssetBundleName(CombatVO, "jerry"),
                GetVOAssetBundleName(CombatVO, "wray"),
            });
    }

    public List<string> GetDialogAssetBundleList()
    {
        return mDialogAssetBundleList ?? (mDialogAssetBundleList = new List<string>{
                GetVOAssetBundleName(DialogVO, "jack"),
                GetVOAssetBundleName(DialogVO, "jerry"),
                GetVOAssetBundleName(DialogVO, "karen"),
                GetVOAssetBundleName(DialogVO, "wray"),
            });
    }
}
