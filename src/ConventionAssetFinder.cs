using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// An attendant's search for something to visit: a booth of a theme it likes and can afford, a
/// superfan of its themes nearby, a VIP booth, or the closest facility (food, toilet). Only booths
/// that are built, ready, standing (not KO) and not full count. Prepare binds the finders to the
/// convention once its booth list is set up.
/// </summary>
public class ConventionAssetFinder : MonoBehaviour
{
    private static ConventionComponent sConventionComponent;

    public static void Prepare()
    {
        sConventionComponent = ConventionComponent.Instance;
    }

    private static List<BoothController> Booths
    {
        get
        {
            ConventionComponent convention = sConventionComponent ?? ConventionComponent.Instance;
            return convention != null && convention.Booths != null ? convention.Booths : new List<BoothController>();
        }
    }

    private static bool IsVisitable(BoothController aBooth)
    {
        return aBooth != null && aBooth.IsReady && aBooth.FloorObject != null && aBooth.FloorObject.IsBuilt && !aBooth.IsKO
               && (aBooth.VisitorsSystem == null || !aBooth.VisitorsSystem.IsAtCapacity);
    }

    /// <summary>
    /// A random unvisited booth of the list's themes that sells goods costing at most aCurrency: a decoration,
    /// which sells nothing, takes no such visit.
    /// </summary>
    public BoothController FindBoothFromThemeList(List<ThemePoint> aThemeList, List<BoothController> aVisitedBooths, int aCurrency)
    {
        List<BoothController> candidates = Booths.FindAll(booth => IsVisitable(booth)
            && !aVisitedBooths.Contains(booth)
            && aThemeList.Exists(theme => theme.Theme == booth.BoothTheme)
            && booth.Merchand != null && booth.Merchand.UnitPrice <= aCurrency);
        return candidates.Count > 0 ? candidates[Random.Range(0, candidates.Count)] : null;
    }

    public BoothController FindVIPBooth(List<BoothController> aVisitedBooths)
    {
        List<BoothController> candidates = Booths.FindAll(booth => IsVisitable(booth) && booth.IsVipBooth && !aVisitedBooths.Contains(booth));
        return candidates.Count > 0 ? candidates[Random.Range(0, candidates.Count)] : null;
    }

    /// <summary>
    /// The closest visitable booth of the given facility type with a place left, the attendants already sent
    /// to it counted (attendants searching in the same frame would otherwise all be sent to its last place,
    /// and all but one turned away at its door with their visit cleared), or null.
    /// </summary>
    public BoothController FindAndGetFacility(EBoothType aType)
    {
        BoothController closest = null;
        float closestDistance = float.MaxValue;
        foreach (BoothController booth in Booths)
        {
            if (booth.BoothType != aType || !IsVisitable(booth)
                || CrowdComponent.Instance.Attendees.Count(attendant => attendant.Visitor.VisitingBooth == booth) >= booth.VisitorsSystem.Capacity)
            {
                continue;
            }
            float distance = (booth.transform.position - transform.position).sqrMagnitude;
            if (distance < closestDistance)
            {
                closestDistance = distance;
                closest = booth;
            }
        }
        return closest;
    }

    /// <summary>
    /// The closest unvisited superfan of one of the themes within aMaxDistance of aPosition.
    /// </summary>
    public SuperfanController FindSuperfan(List<ThemePoint> aThemeList, List<SuperfanController> aVisitedSuperfans, Vector3 aPosition, float aMaxDistance)
    {
        SuperfanController closest = null;
        float closestDistance = aMaxDistance;
        foreach (SuperfanController superfan in CrowdComponent.Instance.SuperfanControllerList)
        {
            if (superfan == null || aVisitedSuperfans.Contains(superfan) || !aThemeList.Exists(theme => theme.Theme == superfan.Superfan.Theme))
            {
                continue;
            }
            float distance = Vector3.Distance(superfan.transform.position, aPosition);
            if (distance <= closestDistance)
            {
                closestDistance = distance;
                closest = superfan;
            }
        }
        return closest;
    }
}
