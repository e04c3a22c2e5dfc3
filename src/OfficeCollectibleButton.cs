/*
 * Hides this button at Awake when the collectible with ReferenceId is not unlocked, and adds a
 * breadcrumb instance as a child when that id is listed as new, even if the button was just
 * hidden.
 */
using BelmeZa;
using UnityEngine;

public class OfficeCollectibleButton : MonoBehaviour
{
    public int ReferenceId;
	
    private void Awake()
    {
        if (MonoSingleton<CollectibleModule>.Instance.GetUnlockedCollectible(ReferenceId) == null)
        {
            gameObject.SetActive(false);
        }

        if (MonoSingleton<CollectibleModule>.Instance.NewCollectibleReferenceIdList.Contains(ReferenceId))
        {
			DisplayBreadcrumbNotification();
        }
    }

	private void DisplayBreadcrumbNotification()
	{
		GameObject breadcrumb = (GameObject) Instantiate(MonoSingleton<ResourceModule>.Instance.Collectible.BreadcrumbNotificationPrefab);
		breadcrumb.transform.SetParent(transform, false);
	}
}
