/*
 * Shows a series shortcut only when its collectible series exists and has a positive count, and
 * adds a breadcrumb marker when any template in that series is on the module's new-collectible
 * list.
 */
using System.Linq;
using BelmeZa;
using UnityEngine;
using UnityEngine.UI;

public class CollectibleSeriesButton : MonoBehaviour
{
    public int SeriesReferenceId;

    void Awake()
    {
        var series = MonoSingleton<CollectibleModule>.Instance.SeriesSystem.GetSeries(SeriesReferenceId);

        if (series == null || series.CurrentCount <= 0)
        {
            gameObject.SetActive(false);
        }
        else
        {
            var templatesInSeries = MonoSingleton<CollectibleModule>.Instance.GetTemplateListFromSeries(SeriesReferenceId);

            if (templatesInSeries.Any(template => MonoSingleton<CollectibleModule>.Instance.NewCollectibleReferenceIdList.Contains(template.referenceId)))
            {
                DisplayBreadcrumbNotification();
            }
        }
    }

    void DisplayBreadcrumbNotification()
    {
        var lNewInMenuNotificationRoot = (GameObject)Instantiate(MonoSingleton<ResourceModule>.Instance.Collectible.BreadcrumbNotificationPrefab);
        // Passing false keeps the prefab's local layout relative to this button instead of its
        // world position.
        lNewInMenuNotificationRoot.transform.SetParent(transform, false);
    }
}
