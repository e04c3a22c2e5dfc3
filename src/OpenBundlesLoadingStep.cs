/*
 * Opens the dynamic asset bundles already on the device, as one loading step. Execute builds an
 * ordered name list from fixed bundles, the current language's localization bundle and, for any
 * language but English, voice bundles. Booth textures, enemy and superfan templates, and the sound
 * module's convention and dialog bundle lists follow. A coroutine on the ApplicationManager walks
 * that list, opening each bundle the ResourcesLoader reports as available and waiting for it
 * before moving on. Progress rises per name whether or not the bundle was opened, and the step
 * always ends with Success.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BelmeZa;

public class OpenBundlesLoadingStep : AbstractLoadingStep
{
    public OpenBundlesLoadingStep(ILoadingStepHandler aLoadingStepHandler, int aStepWeight)
    : base(aLoadingStepHandler, aStepWeight)
    {
        TrackingName = "openingAssetBundle";
    }

    //--------------------------------------------------------------------------
    public override void Execute()
    {
        //
        // Bail if we're not streaming bundles or if we're downloading the
        // bundles the first time.
        //

        if (!MonoSingleton<AssetBundleManager>.Instance.IsUsingAssetBundles
         || MonoSingleton<AssetBundleManager>.Instance.AssetBundlesVersion <= 0)
        {
            NotifyLoadingStepCompleted(TitleModel.ETitleStatusCode.Success);
            return;
        }

        // Create a list of all the dynamic assetbundles to open.
        List<string> bundleToOpenNameList = new List<string>() {
            "crowd",
            "vfx_library",
            "whatsnew"
        };
        
        // The short code drives both the localization path and the voice bundles below; e.g. a
        // short code of fr gives localization/fr and vo/fr/dialog/jack.
        string currentShortCode = MonoSingleton<LocalizationDriver>.Instance.Language.ToShortCode();

        // Open localization bundle.
        bundleToOpenNameList.Add( string.Format("localization/{0}", currentShortCode) );

        // English adds no voice bundles of this form.
        if (currentShortCode != "en")
        {
            // Open VO bundles.
            bundleToOpenNameList.Add( string.Format("vo/{0}/convention/staff/female", currentShortCode) );
            bundleToOpenNameList.Add( string.Format("vo/{0}/convention/staff/male", currentShortCode) );
            bundleToOpenNameList.Add( string.Format("vo/{0}/convention/attendant/female", currentShortCode) );
            bundleToOpenNameList.Add( string.Format("vo/{0}/convention/attendant/male", currentShortCode) );
            bundleToOpenNameList.Add( string.Format("vo/{0}/convention/jack", currentShortCode) );
            bundleToOpenNameList.Add( string.Format("vo/{0}/convention/jerry", currentShortCode) );
            bundleToOpenNameList.Add( string.Format("vo/{0}/convention/karen", currentShortCode) );
            bundleToOpenNameList.Add( string.Format("vo/{0}/convention/wray", currentShortCode) );
            bundleToOpenNameList.Add( string.Format("vo/{0}/dialog/jack", currentShortCode) );
            bundleToOpenNameList.Add( string.Format("vo/{0}/dialog/jerry", currentShortCode) );
            bundleToOpenNameList.Add( string.Format("vo/{0}/dialog/karen", currentShortCode) );
            bundleToOpenNameList.Add( string.Format("vo/{0}/dialog/wray", currentShortCode) );
        }

        // Booth textures.
        for( int i = 0; i < 28; ++i )
        {
            // Names run from texture/booths1 to texture/booths28, since i starts at 0.
            bundleToOpenNameList.Add( "texture/booths" + (i + 1) );
        }

        // Enemies.
        MonoSingleton<TemplateManager>.Instance.GetTemplateList<com.garrarel.conman.enemy.type.Enemy>().ForEach((com.garrarel.conman.enemy.type.Enemy template) => {
            // Adds one bundle per enemy template, named enemy/ plus its referenceString; the
            // template list order sets the open order.
            bundleToOpenNameList.Add(string.Format("enemy/{0}", template.referenceString));
        });

        // Superfans.
        MonoSingleton<TemplateManager>.Instance.GetTemplateList<com.garrarel.conman.inventory.superfan.type.Superfan>().ForEach((com.garrarel.conman.inventory.superfan.type.Superfan template) => {
            bundleToOpenNameList.Add(string.Format("superfan/{0}", template.referenceString));
        });

        // Convention VO.
        bundleToOpenNameList.AddRange(MonoSingleton<ResourceModule>.Instance.Sound.GetConventionAssetBundleList());

        // Dialogs.
        List<string> dialogBundles = MonoSingleton<ResourceModule>.Instance.Sound.GetDialogAssetBundleList();
        // Dialog bundle names are appended after the convention ones and keep their list order.
        for ( int i = 0, endi = dialogBundles.Count; i < endi; ++i )
        {
            bundleToOpenNameList.Add(dialogBundles[i]);
        }

        // Execute returns at once; completion is reported from the coroutine.
        MonoSingleton<ApplicationManager>.Instance.StartCoroutine(OpenBundlesCoroutine(bundleToOpenNameList));
    }

    //--------------------------------------------------------------------------
    IEnumerator OpenBundlesCoroutine(IList<string> aBundleToOpenNameList)
    {
        // One list is reused for every name, with its single element overwritten on each
        // iteration, so IsBundleAvailable is asked about one bundle at a time.
        List<string> checkList = new List<string>(1) {string.Empty};

        for (int i = 0, endi = aBundleToOpenNameList.Count; i < endi; ++i)
        {
            var name = aBundleToOpenNameList[i];
            checkList[0] = name;
            
            // Bundles not reported as available are skipped without notice, yet they still count
            // towards progress.
            if (MonoSingleton<ResourcesLoader>.Instance.IsBundleAvailable(checkList))
            {
            	yield return MonoSingleton<ResourcesLoader>.Instance.OpenBundle(name);
            }
            
            // This is the fraction of names processed; e.g. with 40 names, Progress is 3/40 =
            // 0.075 after the third and exactly 1 after the last.
            Progress = (float)(i + 1) / endi;
            NotifyLoadingStepUpdated();
        }
        
        NotifyLoadingStepCompleted(TitleModel.ETitleStatusCode.Success);
    }
}
