/*
 * Resolves a convention skin enum to a GameObject descriptor under Prefabs/Convention/Skins.
 */
using BelmeZa;
using UnityEngine;

public class ConventionResourcesProvider : MonoBehaviour
{
    #region Constants

    private const string SkinBasePathFormat = "Prefabs/Convention/Skins";

    #region Skins
    
    private const string BasicSkinName = "BasicConventionSkin";

    #endregion
    #endregion

    #region Methods
   
    #region Convention Skin
    public RData GetConventionSkinRData(EConventionSkin aConventionSkin)
    {
        string        lFilename   ;
        RData         lResult     ;

        // A skin value without a case keeps this empty file name, and the descriptor is still
        // built with it.
        lFilename = string.Empty;

        switch (aConventionSkin)
        {
            case EConventionSkin.Basic: lFilename = BasicSkinName;
                break;
        }

        lResult = new RData(SkinBasePathFormat, lFilename, typeof(GameObject));
        return lResult;
    }
    #endregion
    #endregion
}
