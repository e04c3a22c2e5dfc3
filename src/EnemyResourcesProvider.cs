/*
 * Maps enemy identifiers and reference strings to RData objects, each built from a folder path, a
 * resource name and an asset type, for enemy prefabs, combat assignment icons and movie clips. The
 * EEnemy overloads first resolve the Enemy template through GetEnemyTemplate, then delegate to the
 * string overloads. GetEnemyTemplate searches the TemplateManager list once per identifier and
 * caches the result. Every enemy folder sits under Prefabs/Enemy.
 */
using System.Collections.Generic;
using BelmeZa;
using com.garrarel.conman.enemy.type;
using UnityEngine;

public class EnemyResourcesProvider : MonoBehaviour
{
    private const string EnemyBasePath = "Prefabs/Enemy";
    private const string EnemyConventionGameObject = "ConventionEnemy";
    private const string EnemyFolderFormat = "{0}/{1}";

    private const string CombatAssignmentIconFormat = "icon_{0}";
    private const string MovieClipResourceFormat = "{0}_{1}";

    /// <summary>
    /// Filled lazily by GetEnemyTemplate; the shown code only adds entries and never removes them.
    /// </summary>
    private readonly Dictionary<EEnemy, Enemy> mEnemyReferenceIdToTemplateMap = new Dictionary<EEnemy, Enemy>(EnumComparer.EnemyEnumComparer);

    public string GetEnemyFolderPath(string aReferenceString)
    {
        // For reference string "r" this gives "Prefabs/Enemy/r".
        return string.Format(EnemyFolderFormat, EnemyBasePath, aReferenceString);
    }
    public string GetEnemyFolderPath(EEnemy aReferenceIdentifier)
    {
        Enemy enemyTemplate = GetEnemyTemplate(aReferenceIdentifier);;
        return GetEnemyFolderPath(enemyTemplate.referenceString);
    }

    public RData GetCombatAssignmentIconRData(string aReferenceString, string aLevelString)
    {
        string resourceName = string.Format(CombatAssignmentIconFormat, aLevelString);
        return new RData(GetEnemyFolderPath(aReferenceString), resourceName, typeof(GameObject));
    }
    public RData GetCombatAssignmentIconRData(EEnemy aReferenceIdentifier)
    {
        Enemy enemyTemplate = GetEnemyTemplate(aReferenceIdentifier);
        // The template's skin is passed as the level string, so skin "s" yields the resource name
        // "icon_s" in the enemy's folder.
        return GetCombatAssignmentIconRData(enemyTemplate.referenceString, enemyTemplate.skin);
    }

    public RData GetMovieClipResource(string aReferenceString, string aRankSkin)
    {
        // Reference "r" with skin "s" gives clip name "r_s" inside "Prefabs/Enemy/r".
        string movieClipName = string.Format(MovieClipResourceFormat, aReferenceString, aRankSkin);
        return new RData(GetEnemyFolderPath(aReferenceString), movieClipName, typeof(MovieClipAsset));
    }
    public RData GetMovieClipResource(Enemy aEnemyTemplate)
    {
        return GetMovieClipResource(aEnemyTemplate.referenceString, aEnemyTemplate.skin);
    }
    public RData GetMovieClipResource(EEnemy aReferenceIdentifier)
    {
        Enemy enemyTemplate = GetEnemyTemplate(aReferenceIdentifier);
        return GetMovieClipResource(enemyTemplate.referenceString, enemyTemplate.skin);
    }

    public RData GetConventionEnemyRData()
    {
        return new RData(EnemyBasePath, EnemyConventionGameObject, typeof(GameObject));
    }

    public Enemy GetEnemyTemplate(EEnemy aReferenceIdentifier)
    {
        Enemy enemy;
        // Only the first lookup per identifier scans the template list; later calls are served
        // from the map.
        if (mEnemyReferenceIdToTemplateMap.TryGetValue(aReferenceIdentifier, out enemy))
        {
            return enemy;
        }

        List<Enemy> templateList = TemplateManager.Instance.GetTemplateList<Enemy>();
        // Matches the template's integer referenceId against the enum's underlying value. When
        // nothing matches, Find returns null, and that null is cached too.
        enemy = templateList.Find(x => x.referenceId == (int)aReferenceIdentifier);
        mEnemyReferenceIdToTemplateMap.Add(aReferenceIdentifier, enemy);

        return enemy;
    }

}
