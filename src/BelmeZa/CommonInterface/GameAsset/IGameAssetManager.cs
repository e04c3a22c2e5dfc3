using BelmeZa.CommonInterface.RData;
using UnityEngine;
using BelmeZa.CommonInterface.AssetBundleService;

/// <summary>
/// This class is used by the user to request an <see cref="IGameAsset"/>.
/// </summary>
namespace BelmeZa.CommonInterface.GameAsset
{
	/// <summary>
	/// Entry point to request assets and scenes by their IRData.
	/// </summary>
	public interface IGameAssetManager
	{
		/// <summary>
		/// Gets the asset async.
		/// </summary>
		/// <returns>The game asset request.</returns>
		/// <param name="aAsset">A asset.</param>		
		IGameAsset GetAssetAsync(IRData aAsset);

        /// <summary>
        /// Gets the asset.
        /// </summary>
        /// <returns>The game asset.</returns>
        /// <param name="aAsset">A asset.</param>
        IGameAsset GetAsset(IRData aAsset);

        /// <summary>
        /// Async and sync scene requests mirror the asset methods.
        /// </summary>
        IGameScene GetSceneAsync(IRData aAsset);

        IGameScene GetScene(IRData aAsset);
	}  
}
