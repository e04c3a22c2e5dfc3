/*
 * Keeps a list of booths an enemy may attack and picks the nearest eligible one to this object's
 * position. Initialize hooks convention events so that booths added, removed or repaired update
 * the list, and OnDestroy unhooks them. Selecting a booth's floor object marks it as the selected
 * booth, which the target search skips. Unselecting lets it be picked again.
 */
using System.Collections.Generic;
using UnityEngine;

public class BoothAttraction : MonoBehaviour
{
    /// <summary>
    /// Filled by SetBoothList when empty, then kept current by the add, remove, repair and destroy
    /// handlers.
    /// </summary>
    private List<BoothController> m_BoothList = new List<BoothController>();
    /// <summary>
    /// Set by OnObjectSelected and cleared by OnUnSelectBooth; FindNearestBoothIndex never returns
    /// its index.
    /// </summary>
    private BoothController m_SelectedBooth;

    public void OnDestroy()
    {
        CrowdComponent.Instance.ConventionComponent.OnAddBoothToList -= AddBoothToList;
        CrowdComponent.Instance.ConventionComponent.OnRemoveBoothFromList -= RemoveBoothFromList;
        if(ConventionEditorModule.IsInstantiated)
        {
            ConventionEditorModule.Instance.ObjectWasRepaired -= HandleOnConventionObjectRepaired;
        }

        // Only booths still in the list are unsubscribed here.
        m_BoothList.ForEach(booth => booth.FloorObject.OnSelected -= OnObjectSelected);
    }

    /// <summary>
    /// Must run before the convention raises booth events; unlike OnDestroy, it does not check that
    /// the editor module exists.
    /// </summary>
    public void Initialize()
    {
        CrowdComponent.Instance.ConventionComponent.OnAddBoothToList += AddBoothToList;
        CrowdComponent.Instance.ConventionComponent.OnRemoveBoothFromList += RemoveBoothFromList;

        ConventionEditorModule.Instance.ObjectWasRepaired += HandleOnConventionObjectRepaired;
    }

    public BoothController SelectBoothToAttack(List<int> aExceptionUniqueIdList)
    {
        if (m_BoothList == null)
        {
            return null;
        }

        // The list is rebuilt from the convention only when empty, so the exception ids apply just
        // to that rebuild.
        if (m_BoothList.Count == 0)
        {
            SetBoothList(aExceptionUniqueIdList);
        }

        if (m_BoothList.Count == 0)
        {
            return null;
        }

        var distanceFunction = new System.Func<BoothController, float>(CheckDistance);
        // FindNearestBoothIndex indexes m_BoothList with positions in this list, so the two must
        // line up.
        List<float> distances = m_BoothList.CreateList(distanceFunction);
        int nearestboothIndex = FindNearestBoothIndex(distances);

        return nearestboothIndex != -1 ? m_BoothList[nearestboothIndex] : null;
    }

    public void BoothDestroyed(BoothController aBoothController)
    {
        m_BoothList.Remove(aBoothController);
    }

    private void SetBoothList(List<int> aExceptionUniqueIdList)
    {
        // Keeps booths passing IsValidBooth, drops any whose floor object id is in the exceptions,
        // and subscribes to selection on the rest.
        m_BoothList = CrowdComponent.Instance.ConventionComponent.Booths.FindAll(IsValidBooth);
        m_BoothList.RemoveAll(booth => aExceptionUniqueIdList.Contains(booth.FloorObject.UniqueId));
        m_BoothList.ForEach(booth => booth.FloorObject.OnSelected += OnObjectSelected );
    }

    private void AddBoothToList(BoothController aBooth)
    {
        aBooth.FloorObject.OnSelected += OnObjectSelected;
        
        if (IsValidBooth(aBooth))
        {
            m_BoothList.Add(aBooth);
        }

        // Treating the new booth as selected removes the subscription just added and makes the
        // target search skip it until it is unselected.
        OnObjectSelected(aBooth.FloorObject);
    }

    private void RemoveBoothFromList(BoothController aBooth)
    {
        aBooth.FloorObject.OnSelected -= OnObjectSelected;
        m_BoothList.Remove(aBooth);
    }

    private void HandleOnConventionObjectRepaired(ConventionFloorObject aConventionFloorObject)
    {
        // Repaired booths rejoin without passing IsValidBooth; only duplicates and the Wray
        // reference booth are kept out.
        if(m_BoothList.Contains(aConventionFloorObject.BoothController))
        {
            return;
        }

        if(aConventionFloorObject.BoothController.Template.referenceId != BoothController.WrayBoothReferenceId)
        {
            m_BoothList.Add(aConventionFloorObject.BoothController);
        }
    }

    private void OnUnSelectBooth(BoothController aBooth)
    {
        // The handler unhooks itself, so it runs once per selection made through OnObjectSelected.
        CrowdComponent.Instance.ConventionComponent.OnUnSelectBooth -= OnUnSelectBooth;
        if(m_SelectedBooth == null)
        {
            return;
        }

        m_SelectedBooth.FloorObject.OnSelected += OnObjectSelected;
        m_SelectedBooth = null;
    }

    private float CheckDistance(BoothController aBooth)
    {
        return Vector3.Distance(aBooth.transform.position, transform.position);
    }

    private int FindNearestBoothIndex(IList<float> aDistances)
    {
        var index = -1;
        for(int i = 0, length = aDistances.Count; i < length; i++)
        {
            // Eligible booths are at max health, not selected, not in repair and built. Example:
            // distances [5, 2, 8] with booth 1 in repair give index 0; no eligible booth gives -1.
            if(m_BoothList[i].IsAtMaxHealth && m_BoothList[i] != m_SelectedBooth && !m_BoothList[i].FloorObject.IsInRepair && m_BoothList[i].FloorObject.IsBuilt)
            {
                if(index == -1 || aDistances[index] > aDistances[i])
                {
                    index = i;
                }
            }
        }

        if(index >= aDistances.Count)
        {
            index = -1;
        }

        return index;
    }

    private bool IsValidBooth(BoothController aBoothController)
    {
        if(!aBoothController.IsAtMaxHealth)
        {
            return false;
        }

        // A booth with the Wray reference id needs only max health; its type, readiness and
        // selection are not checked.
        if(aBoothController.Template.referenceId == BoothController.WrayBoothReferenceId)
        {
            return true;
        }

        if(aBoothController.BoothType != EBoothType.Generic)
        {
            return false;
        }

        return aBoothController != m_SelectedBooth && aBoothController.IsReady;
    }

    private void OnObjectSelected(ConventionFloorObject aSelection)
    {
        aSelection.OnSelected -= OnObjectSelected;
        CrowdComponent.Instance.ConventionComponent.OnUnSelectBooth += OnUnSelectBooth;

        m_SelectedBooth = aSelection.GetComponent<BoothController>();
    }
}
