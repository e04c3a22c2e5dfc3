/*
 * Builds RData objects for NPC movie clips and the surprise VIP prefab under Prefabs/NPC.
 * CacheTemplates must run first. It reads the first WrayConfiguration, KarenConfiguration and
 * JerryConfiguration templates, keeps them for GetMovieClipResource(ENpc) and exposes their
 * character identifiers. Before it runs, the configuration fields are null and the ids are 0.
 */
using com.garrarel.conman.convention.jerry.configuration;
using com.garrarel.conman.convention.karen.configuration;
using BelmeZa;
using com.garrarel.conman.convention.wray.configuration;
using UnityEngine;

public class NpcResourcesProvider : MonoBehaviour
{
    private const string NpcBasePath = "Prefabs/NPC";
    private const string NpcFolderFormat = "{0}/{1}";

    private const string MovieClipResourceFormat = "{0}";

    private const string SurpriseVipPrefabName = "SurpriseVip";

    private WrayConfiguration mWrayConfiguration;
    private KarenConfiguration mKarenConfiguration;
    private JerryConfiguration mJerryConfiguration;

    public int WrayCharacterId { get; private set; }
    public int KarenCharacterId { get; private set; }
    public int JerryCharacterId { get; private set; }

    public void CacheTemplates()
    {
        mWrayConfiguration = TemplateManager.Instance.GetFirstTemplate<WrayConfiguration>();
        WrayCharacterId = mWrayConfiguration.characterIdentifier;

        mKarenConfiguration = TemplateManager.Instance.GetFirstTemplate<KarenConfiguration>();
        KarenCharacterId = mKarenConfiguration.characterIdentifier;

        mJerryConfiguration = TemplateManager.Instance.GetFirstTemplate<JerryConfiguration>();
        JerryCharacterId = mJerryConfiguration.characterIdentifier;
    }

    public string GetNpcFolderPath(string aReferenceString)
    {
        return string.Format(NpcFolderFormat, NpcBasePath, aReferenceString);
    }

    public RData GetMovieClipResource(ENpc aReferenceIdentifier)
    {
        // Only Karen and Jerry are matched explicitly; every other ENpc value uses the Wray
        // configuration.
        switch (aReferenceIdentifier)
        {
            case ENpc.Karen :{return GetMovieClipResource(mKarenConfiguration.referenceString);}
            case ENpc.Jerry:{ return GetMovieClipResource(mJerryConfiguration.referenceString); }
            default:{return GetMovieClipResource(mWrayConfiguration.referenceString);}
        }
    }

    public RData GetMovieClipResource(string aReferenceString)
    {
        // The format is a bare placeholder, so the clip name equals the reference string: "r"
        // gives clip "r" in folder "Prefabs/NPC/r".
        string movieClipName = string.Format(MovieClipResourceFormat, aReferenceString);
        return new RData(GetNpcFolderPath(aReferenceString), movieClipName, typeof(MovieClipAsset));
    }

    public RData GetSurpriseVipPrefabRData()
    {
        // Taken straight from the NPC base folder rather than a per-character subfolder.
        return new RData(NpcBasePath, SurpriseVipPrefabName, typeof(GameObject));
    }
}
