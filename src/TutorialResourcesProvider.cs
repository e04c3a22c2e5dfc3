/*
 * Creates the RData for a ScriptedTutorial asset from its numeric id and caches it, so each id
 * yields the same RData instance on every call.
 */
using Allalor.ConMan.Tutorial;
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;

public class TutorialResourcesProvider : MonoBehaviour
{
    private const string BasePathFormat = "Tutorials";
    private const string TutorialNameFormat = "Tutorial{0}";

    private readonly Dictionary<int, RData> mTutorialIdToAssetMap = new Dictionary<int, RData>(16);

    public RData GetTutorialAsset(int aReferenceIdentifier)
    {
        RData tutorialAsset;
        if (mTutorialIdToAssetMap.TryGetValue(aReferenceIdentifier, out tutorialAsset))
        {
            return tutorialAsset;
        }

        // Id 5 maps to folder "Tutorials" and resource name "Tutorial5".
        tutorialAsset = new RData(BasePathFormat, string.Format(TutorialNameFormat, aReferenceIdentifier), typeof(ScriptedTutorial));
        mTutorialIdToAssetMap.Add(aReferenceIdentifier, tutorialAsset);
        return tutorialAsset;
    }
}
