using System;
using System.Collections.Generic;
using BelmeZa.CommonInterface.GameAsset;
using UnityEngine;
using IInternalAssetHandle = BelmeZa.CommonInterface.GameAsset.IInternalHandle;
using IInternalSceneHandle = BelmeZa.CommonInterface.GameAsset.IInternalHandle;

namespace BelmeZa.CommonInterface.AssetBundleService
{
	/// <summary>
	/// Public methods to load asset bundles and manage resources (load, download etc ...)
	/// </summary>
	public interface IAssetBundleService
	{		
		/// <summary>
		/// Starts loading with the given config; the returned operation reports progress through
		/// OnProgress.
		/// </summary>
		IAssetBundleSystemInit AsyncLoad(IAssetBundleConfig aConfig);		
		/// <summary>
		/// Overload taking no config.
		/// </summary>
		IAssetBundleSystemInit AsyncLoad();
		void Destroy();

		/// <summary>
		/// Downloads the named bundles as one operation that can be yielded in a coroutine.
		/// </summary>
		IAsyncOperation DownloadBundles(IList<string> aBundlesName);

		IList<string> GetAllBundlesName();
		/// <summary>
		/// Only bundles already downloaded, a subset of GetAllBundlesName.
		/// </summary>
		IList<string> GetAllDownloadedBundleNames();

		/// <summary>
		/// Each handle obtained here is meant to be given back through ReleaseAssetHandle.
		/// </summary>
		IInternalAssetHandle GetAssetHandle(string aAssetName);

		/// <summary>
		/// Same as GetAssetHandle but looks the asset up by GUID instead of name.
		/// </summary>
		IInternalAssetHandle GetAssetHandleFromGuid(string aAssetGuid);

		IList<IInternalAssetHandle> GetAssetHandleList(IList<string> aAssetNames);

		IList<IInternalAssetHandle> GetAssetHandleListFromGuid(IList<string> aAssetGuids);

		IInternalSceneHandle GetSceneHandle(string aSceneName);

		IInternalSceneHandle GetSceneHandleFromGuid(string aSceneGuid);

		/// <summary>
		/// Init the system with a <see cref="IAssetBundleConfig"/>
		/// </summary>
		/// <param name="aConfig">The <see cref="IAssetBundleConfig"/> use for initialization</param>
		void Init(IAssetBundleConfig aConfig);
		
		bool IsAssetInBundle(string aAssetName);
		
		bool IsAssetInBundleFromGuid(string aGuid);

		bool IsReady { get; }

		/// <summary>
		/// Tells whether manifests already exist in local storage.
		/// </summary>
		bool LocalManifestsExists();

		/// <summary>
		/// Gets the metrics.
		/// </summary>
		/// <value>The metrics.</value>
		IAssetBundleMetrics Metrics { get; }

		void ReleaseAssetHandle(IInternalAssetHandle aHandle);

		void ReleaseAssetHandleList(IEnumerable<IInternalAssetHandle> aHandles);

		/// <summary>
		/// Counterpart of GetSceneHandle and GetSceneHandleFromGuid.
		/// </summary>
		void ReleaseSceneHandle(IInternalSceneHandle aHandle);

		/// <summary>
		/// Removes the named bundles from disk storage.
		/// </summary>
		void UnloadBundlesFromDisk(IEnumerable<string> aBundleNames);

		/// <summary>
		/// Occurs when an exception occurs during usage of the <see cref="IAssetBundleService"/> interface.
		/// </summary>
		event Action<Exception> Exception;
	}
}
