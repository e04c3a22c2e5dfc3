/*
 * Turns superfans into bundle names, folder paths and RData objects under Prefabs/Superfan. A
 * superfan can be given as an ESuperfan id, a Superfan, a controller or a raw reference string. Id
 * overloads fetch the Superfan from SuperfanModule and controller overloads take its Superfan, so
 * every path ends at the Identifier-based methods. For icons and clips, a rank index picks an
 * entry in the template's rankList. That entry's characterId is looked up through DialogModule,
 * and the character's rank plus one becomes the level in the file name.
 */
using com.garrarel.conman.inventory.superfan.type.rank;
using BelmeZa;
using UnityEngine;

public class SuperfanResourcesProvider : MonoBehaviour
{
    private const string BundleFormat = "superfan/{0}";
    private const string BasePath = "Prefabs/Superfan";
    private const string FolderFormat = "{0}/{1}";

    private const string CombatAssignmentIconFormat = "icon_level{0}";
    private const string MovieClipResourceFormat = "{0}_{1}";


    public string GetBundleName(string aReferenceString)
    {
        // For "r" this gives "superfan/r".
        return string.Format(BundleFormat, aReferenceString);
    }

    public string GetBundleName(Superfan aSuperfan)
    {
        return string.Format(BundleFormat, aSuperfan.Identifier);
    }

    public string GetFolderPath(string aReferenceString)
    {
        return string.Format(FolderFormat, BasePath, aReferenceString);
    }
    public string GetFolderPath(ESuperfan aSuperfanId)
    {
        return GetFolderPath(MonoSingleton<SuperfanModule>.Instance.GetSuperfan(aSuperfanId).Identifier);
    }
    public string GetFolderPath(Superfan aSuperfan)
    {
        return GetFolderPath(aSuperfan.Identifier);
    }
    public string GetFolderPath(SuperfanController aSuperfanController)
    {
        return GetFolderPath(aSuperfanController.Superfan.Identifier);
    }

    public RData GetCombatAssignmentIconRData(ESuperfan aSuperfanId)
    {
        return GetCombatAssignmentIconRData(MonoSingleton<SuperfanModule>.Instance.GetSuperfan(aSuperfanId));
    }
    public RData GetCombatAssignmentIconRData(Superfan aSuperfan)
    {
        // Uses the current progression rank, which must be a valid index into rankList.
        int rankIndex = aSuperfan.Progression.Rank;
        SuperfanRank rankTemplate = aSuperfan.Template.rankList[rankIndex];
        var character = MonoSingleton<DialogModule>.Instance.GetCharacterByReferenceIdentifier<com.garrarel.conman.character.type.SuperfanCharacter>(rankTemplate.characterId);
        // The level comes from the character's rank, not from the rank index: character rank 0
        // gives "icon_level1".
        string resourceName = string.Format(CombatAssignmentIconFormat, character.rank + 1);
        return new RData(GetFolderPath(aSuperfan), resourceName, typeof(GameObject));
    }

    public RData GetMovieClipResource(ESuperfan aSuperfanId, int aRankIndex)
    {
        return GetMovieClipResource(MonoSingleton<SuperfanModule>.Instance.GetSuperfan(aSuperfanId), aRankIndex);

    }
    public RData GetMovieClipResource(Superfan aSuperfan, int? aRankIndex = null)
    {
        // A null index falls back to the current progression rank, so a caller can get another
        // rank's clip by passing its index.
        int rankIndex = aRankIndex ?? aSuperfan.Progression.Rank;
        SuperfanRank rankTemplate = aSuperfan.Template.rankList[rankIndex];
        var character = MonoSingleton<DialogModule>.Instance.GetCharacterByReferenceIdentifier<com.garrarel.conman.character.type.SuperfanCharacter>(rankTemplate.characterId);
        // Identifier "sf" with character rank 2 gives "sf_level3" in "Prefabs/Superfan/sf".
        string resourceName = string.Format(MovieClipResourceFormat, aSuperfan.Identifier, "level" + (character.rank + 1));
        return new RData(GetFolderPath(aSuperfan), resourceName, typeof(MovieClipAsset));
    }
    public RData GetMovieClipResource(SuperfanController aSuperfanController, int? aRankIndex = null)
    {
        return GetMovieClipResource(aSuperfanController.Superfan, aRankIndex);
    }
}
