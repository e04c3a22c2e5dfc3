/*
 * Builds RData objects for staff icons, the staff movie clip and the booth vendor prefab. Icons
 * live in one subfolder per staff type under Prefabs/Staff.
 */
using BelmeZa;
using UnityEngine;

public class StaffResourcesProvider : MonoBehaviour
{
    private const string StaffBasePath = "Prefabs/Staff";
    private const string StaffPathFormat = "{0}/{1}";

    private const string MaintenanceSubpath = "Maintenance";
    private const string PromoSubpath = "Promo";
    private const string SecuritySubpath = "Security";

    private const string IconFormat = "{0}_Icon";

    private const string MovieClipResourceName = "staff";

    public RData GetIconRData(EStaffs aType, string aReferenceId)
    {
        string subPath;
        switch (aType)
        {
            case EStaffs.Promo:
                subPath = PromoSubpath;
                break;
            case EStaffs.Security:
                subPath = SecuritySubpath;
                break;
            // Any staff type other than Promo and Security falls back to the Maintenance folder.
            default:
                subPath = MaintenanceSubpath;
                break;
        }

        // For Security with id "g", this is folder "Prefabs/Staff/Security" and name "g_Icon".
        return new RData(string.Format(StaffPathFormat, StaffBasePath, subPath),
            string.Format(IconFormat, aReferenceId), typeof(GameObject));
    }

    public RData GetMovieClipResource()
    {
        return new RData(StaffBasePath, MovieClipResourceName, typeof(MovieClipAsset));
    }

    public RData GetBoothVendorPrefab()
    {
        // Uses the same crowd attendant folder that GameEventResourcesProvider uses for its
        // MarcoPolo prefab.
        return new RData("Prefabs/Crowd/Attendant", "BoothVendor", typeof(GameObject));
    }
}
