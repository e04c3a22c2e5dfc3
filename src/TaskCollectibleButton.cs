/*
 * Sets up a task's collectible button once, in Awake, from the live task found under
 * TaskReferenceId. A task at Used or lower shows the lock icon and turns the sprite black. When no
 * live task exists, the collectible id comes from the task system's template table instead. A
 * breadcrumb prefab is added when that collectible is listed as new.
 */
using BelmeZa;
using BelmeZa.Extension.Dotnet;
using UnityEngine;

using com.garrarel.conman.collectible.task;
using com.garrarel.conman.collectible.type;

/// <summary>
/// Shows a task's collectible button, darkened and locked below Signed, and hidden while locked
/// outside its shop or task availability window.
/// </summary>
public class TaskCollectibleButton : MonoBehaviour
{
    public GameObject LockedIcon;
    public int TaskReferenceId;

    private void Awake()
    {
        AbstractCollectibleTask task = MonoSingleton<CollectibleModule>.Instance.TaskSystem.GetTask(TaskReferenceId);
        
        // A missing task counts as not locked, so the lock icon stays hidden.
        bool locked = task != null && (int) task.Data.Condition <= (int) ECollectibleCondition.Used;

        LockedIcon.SetActive(locked);
        
        AbstractCollectible collectibleTemplate;
        
        // Only locked buttons are checked against the shop item's start and end. A collectible
        // with no shop item is not hidden by this check.
        if (locked)
        {
            GetComponent<SpriteRenderer>().color = Color.black;

            if (MonoSingleton<CollectibleModule>.Instance.TemplateById.TryGetValue(task.Template.collectibleReferenceIdentifier, out collectibleTemplate))
            {
                if (collectibleTemplate.shopItem != null && !MonoSingleton<TimeModule>.Instance.IsWithinTimeRange(MonoSingleton<TimeModule>.Instance.ToTimestamp(collectibleTemplate.shopItem.availabilityStart), MonoSingleton<TimeModule>.Instance.ToTimestamp(collectibleTemplate.shopItem.availabilityEnd)))
                {
                    gameObject.SetActive(false);
                }
            }
        }

        CollectibleTask taskTemplate;
        // Deactivating the object in either window check does not end Awake, so the breadcrumb
        // step below still runs for a hidden button.
        if (task != null)
        {
            taskTemplate = task.Template;
            if (locked && !string.IsNullOrEmpty(taskTemplate.availabilityStart) && !string.IsNullOrEmpty(taskTemplate.availabilityEnd) && !MonoSingleton<TimeModule>.Instance.IsWithinTimeRange(
					MonoSingleton<TimeModule>.Instance.ToTimestamp(taskTemplate.availabilityStart),
					MonoSingleton<TimeModule>.Instance.ToTimestamp(taskTemplate.availabilityEnd)))
            {
                gameObject.SetActive(false);
            }
        }
        else if (!MonoSingleton<CollectibleModule>.Instance.TaskSystem.TemplateById.TryGetValue(TaskReferenceId, out taskTemplate))
		{
			// Without a live task or a template entry there is no collectible id to test, so no
			// breadcrumb is added.
			return;
		}

        if (MonoSingleton<CollectibleModule>.Instance.NewCollectibleReferenceIdList.Contains(taskTemplate.collectibleReferenceIdentifier))
        {
			DisplayBreadcrumbNotification();
        }
    }
	
	private void DisplayBreadcrumbNotification()
	{
		GameObject breadcrumb = (GameObject) Instantiate(MonoSingleton<ResourceModule>.Instance.Collectible.BreadcrumbNotificationPrefab);
		// Passing false keeps the prefab's local placement relative to this button rather than its
		// world position.
		breadcrumb.transform.SetParent(transform, false);
	}
}
