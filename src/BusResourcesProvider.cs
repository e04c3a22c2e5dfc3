/*
 * Builds the bus prefab descriptor from the bus type's enum name: a member named X yields asset
 * Bus_X in Prefabs/Bus, with a new RData on each call.
 */
using BelmeZa;
using UnityEngine;

public class BusResourcesProvider : MonoBehaviour
{
    #region Members

    #region Paths

    private const string BaseBusPath = "Prefabs/Bus";

    #endregion

    #region File names formats

    private const string BusNameFormat = "Bus_{0}";

    #endregion

    #endregion

    #region Public methods

    public RData GetBusPrefabRData(EBusType aType)
    {
        return new RData(BaseBusPath, string.Format(BusNameFormat, aType.ToString()), typeof(GameObject));
    }
    #endregion
}
