using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace BelmeZa.CommonInterface.AssetBundleService
{
	// PRIVATE
	// a class that handle the loading of a single asset in an asset bundle.
	public interface IUnityAssetBundleAsset
	{
		bool Complete { get; }
		
		UnityEngine.Object Asset { get; }
		
		/// <summary>
		/// Advances an async load; Complete tells when it has finished.
		/// </summary>
		bool UpdateAsync();		

		void Destroy();
		
		void LoadSync();
		
		void LoadAsync();		
	}
}
