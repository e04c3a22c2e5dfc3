using System.Collections;
using BelmeZa;
using UnityEngine;

/// <summary>
/// Shows a superfan's animated button (reward icons): the button skeleton of its rarity, with the
/// skin of its current level (1 for no rank or ranks 0-1, 2 for ranks 2-3, 3 above).
/// </summary>
public class SuperfanButtonDisplayer : MonoBehaviour
{
    private const int UserInterfaceLayer = 5;

    private GameObject mButtonObject;

    /// <summary>
    /// Builds the button under this object at aScale (UI units per clip unit); a button shown
    /// before is removed first.
    /// </summary>
    public void LoadButton(ESuperfan aSuperfanId, int aScale)
    {
        Clean();

        mButtonObject = new GameObject("SuperfanButton_" + aSuperfanId);
        mButtonObject.transform.SetParent(transform, false);
        mButtonObject.transform.localPosition = new Vector3(0f, 0f, -1f);
        mButtonObject.transform.localScale = new Vector3(aScale, aScale, 1f);
        mButtonObject.layer = UserInterfaceLayer;
        var lMovieClip = mButtonObject.AddComponent<RuntimeMovieClip>();
        lMovieClip.updateWhenOffscreen = false;

        StartCoroutine(LoadButtonCoroutine(aSuperfanId, lMovieClip));
    }

    public void Clean()
    {
        StopAllCoroutines();

        if (mButtonObject != null)
        {
            Destroy(mButtonObject);
            mButtonObject = null;
        }
    }

    private IEnumerator LoadButtonCoroutine(ESuperfan aSuperfanId, RuntimeMovieClip aMovieClip)
    {
        RData lRData = MonoSingleton<ResourceModule>.Instance.Ui.GetSuperFanMovieClipRData();
        yield return lRData.Load();

        var lLibrary = lRData.target as MovieClipAsset;
        Superfan lSuperfan = MonoSingleton<SuperfanModule>.Instance.GetSuperfan((int) aSuperfanId);
        if (lLibrary == null || lSuperfan == null || aMovieClip == null)
        {
            yield break;
        }

        var lRank = lSuperfan.CurrentRank;
        int lLevel = lRank == null || lRank.rankIndex < 2 ? 1 : lRank.rankIndex < 4 ? 2 : 3;
        byte lSkeletonId;
        if (!lLibrary.library.skeletons.lookup.TryGetValue(MonoSingleton<ResourceModule>.Instance.Ui.GetButtonSkeletonNameByRarity(lSuperfan.Rarity), out lSkeletonId))
        {
            yield break;
        }

        byte lSkinId;
        lLibrary.library.skeletons.armatures[lSkeletonId].skinLookup.TryGetValue("superfan_" + lSuperfan.Identifier + "_level" + lLevel, out lSkinId);
        aMovieClip.Init(lLibrary.library, lSkeletonId, lSkinId);
    }
}
