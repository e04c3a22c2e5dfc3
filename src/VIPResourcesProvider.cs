/*
 * Resolves VIP ids to bundle names, folder paths, icons and movie clips under Prefabs/VIP.
 * EVip-based methods fetch the Vip template from VipModule and use its referenceString. This gives
 * them the same folder and bundle naming as the string overloads.
 */
using com.garrarel.conman.vip.type;
using BelmeZa;
using UnityEngine;

public class VIPResourcesProvider : MonoBehaviour
{
    private const string BundleFormat = "vip/{0}";
    private const string VIPBasePath = "Prefabs/VIP";
    private const string VIPFolderFormat = "{0}/{1}";

    private const string VIPMenuIconName = "VIPMenuIcon";
    private const string VIPTimerIconName = "VIPTimerIcon";

    private const string MovieClipResourceFormat = "{0}";

    public RData VipPrefabRData;
    public RData WrayPrefabRData;

    public string GetBundleName(string aReferenceString)
    {
        return string.Format(BundleFormat, aReferenceString);
    }

    public string GetBundleName(EVip aVip)
    {
        Vip vip = MonoSingleton<VipModule>.Instance.GetVipTemplate(aVip);
        // A template with reference "v" gives bundle "vip/v".
        return string.Format(BundleFormat, vip.referenceString);
    }

    public string GetVIPFolderPath(EVip aVipId)
    {
        Vip vip = MonoSingleton<VipModule>.Instance.GetVipTemplate(aVipId);
        return GetVIPFolderPath(vip.referenceString);
    }

    public string GetVIPFolderPath(string aReferenceString)
    {
        return string.Format(VIPFolderFormat, VIPBasePath, aReferenceString);
    }

    public RData GetMenuIconRData(EVip aVipId)
    {
        // Both icons use fixed names, so only the folder varies between VIPs: "Prefabs/VIP/v" for
        // reference "v".
        return new RData(GetVIPFolderPath(aVipId), VIPMenuIconName, typeof (GameObject));
    }

    public RData GetTimerIconRData(EVip aVipId)
    {
        return new RData(GetVIPFolderPath(aVipId), VIPTimerIconName, typeof(GameObject));
    }

    public RData GetMovieClipResource(EVip aVipId)
    {

        Vip vip = MonoSingleton<VipModule>.Instance.GetVipTemplate(aVipId);
        // The clip name equals the reference string, since the format is a bare placeholder.
        return new RData(GetVIPFolderPath(aVipId), string.Format(MovieClipResourceFormat, vip.referenceString), typeof(MovieClipAsset));
    }

    public RData GetMovieClipResource(int aVipId)
    {
        // The cast to byte keeps only the low 8 bits before conversion to EVip, so 257 becomes 1.
        return GetMovieClipResource((EVip)(byte)aVipId);
    }
}
