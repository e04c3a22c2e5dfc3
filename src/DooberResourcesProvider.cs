/*
 * Maps doober types to RData descriptors for their world prefab and their HUD prefab under
 * Prefabs/Doobers, and caches each result in a per-type dictionary. On the first request for a
 * type it reads that type's DooberAttribute. Unless the attribute selects the default, the asset
 * name is the attribute's reference string plus a Doober or DooberHud suffix; otherwise the shared
 * default asset is used. Later requests return the cached instance, so callers share one RData per
 * type and kind.
 */
using com.garrarel.conman.doober;
using System.Collections.Generic;
using UnityEngine;
using BelmeZa;
using BelmeZa.Extension.Dotnet;

public class DooberResourcesProvider : MonoBehaviour
{
    #region Members

    #region Constants
    
    private const string BasePathFormat = "Prefabs/Doobers";

    #region Doober Models
    
    private const string DooberNameFormat = "{0}Doober";
    private const string DefaultDooberName = "DefaultDoober";

    #endregion

    #region Doober Hud

    private const string DooberHudNameFormat = "{0}DooberHud";
    private const string DefaultHudDooberName = "DefaultDooberHud";

    #endregion

    #endregion

    #region Cached Model R Data Variables
    
    /// <summary>
    /// Both caches start with capacity 16, compare keys with the doober enum comparer and are
    /// filled lazily, one entry per requested type.
    /// </summary>
    private readonly Dictionary<EDooberType, RData> mDooberToRDataMap = new Dictionary<EDooberType, RData>(16, EnumComparer.DooberEnumComparer);
    private readonly Dictionary<EDooberType, RData> mDooberHudToRDataMap = new Dictionary<EDooberType, RData>(16, EnumComparer.DooberEnumComparer);

    #endregion

    #endregion

    #region Methods

    /*--------------------------------------------------------------------------------------------*/
    /// <summary>
    /// Gets the RData from a doober enumeration.
    /// </summary>
    /// <param name="aDooberType">The doober enumeration.</param>
    /// <returns><see cref="RData"/> for the doober.</returns>
    public RData GetDooberRData(EDooberType aDooberType)
    {
        RData lResults;
        if (mDooberToRDataMap.TryGetValue(aDooberType, out lResults))
        {
            return lResults;
        }

        // Reached only on a cache miss, so the attribute is read once per type.
        DooberAttribute lDooberAttribute = aDooberType.GetAttributeExt<DooberAttribute>();
        
        if (!lDooberAttribute.IsUsingDefaultDoober)
        {
            // A reference string X gives the asset name XDoober.
            lResults = new RData(BasePathFormat, string.Format(DooberNameFormat, lDooberAttribute.ReferenceString), typeof(GameObject));
        }
        else
        {
            lResults = new RData(BasePathFormat, DefaultDooberName, typeof(GameObject));
        }

        // The key was just reported missing, so Add inserts a new entry and later calls hit the
        // cache.
        mDooberToRDataMap.Add(aDooberType, lResults);
        return lResults;
    }
    /*--------------------------------------------------------------------------------------------*/
    public RData GetDooberHudRData(int aDooberType)
    {
        // The int is narrowed to a byte before the enum cast, so only its low 8 bits count; 257
        // becomes 1.
        return GetDooberHudRData((EDooberType)(byte)aDooberType);
    }
    /*--------------------------------------------------------------------------------------------*/
    public RData GetDooberHudRData(EDooberType aDooberType)
    {
        RData lResults;
        if (mDooberHudToRDataMap.TryGetValue(aDooberType, out lResults))
        {
            return lResults;
        }

        DooberAttribute lDooberAttribute = aDooberType.GetAttributeExt<DooberAttribute>();

        if (!lDooberAttribute.IsUsingDefaultHudDoober)
        {
            // The HUD choice uses its own IsUsingDefaultHudDoober flag, independent of the model
            // flag; a reference string X gives XDooberHud.
            lResults = new RData(BasePathFormat, string.Format(DooberHudNameFormat, lDooberAttribute.ReferenceString), typeof(GameObject));
        }
        else
        {
            lResults = new RData(BasePathFormat, DefaultHudDooberName, typeof(GameObject));
        }

        mDooberHudToRDataMap.Add(aDooberType, lResults);
        return lResults;
    }

    #endregion
}
