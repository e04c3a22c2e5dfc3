/*
 * Creates internal game assets and scenes in two variants each, one through the bundle service and
 * one from Resources. Every method takes the asset data reference and a callback to run on
 * release.
 */
using BelmeZa.CommonInterface.AssetBundleService;
using BelmeZa.CommonInterface.RData;
using UnityEngine;

namespace BelmeZa.CommonInterface.GameAsset
{
	public interface IGameAssetFactory
	{
		IInternalGameAsset CreateBundleAsset(IAssetBundleService aAssetBundleService, IRData aRData, System.Action aReleaseCallback);
		
		IInternalGameAsset CreateResourceAsset(IRData aRData, System.Action aReleaseCallback);
		
		IInternalGameScene CreateBundleScene(IAssetBundleService aAssetBundleService, IRData aRData, System.Action aReleaseCallback);
		
		IInternalGameScene CreateResourceScene(IRData aRData, System.Action aReleaseCallback);
	}
}
