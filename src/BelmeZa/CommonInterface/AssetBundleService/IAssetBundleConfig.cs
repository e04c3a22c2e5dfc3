namespace BelmeZa.CommonInterface.AssetBundleService
{
	/// <summary>
	/// Settings read by IAssetBundleService.Init and AsyncLoad(IAssetBundleConfig).
	/// </summary>
	public interface IAssetBundleConfig
	{	
		/// <summary>
		/// Gets the storage path for persistent data.
		/// </summary>
		/// <value>The storage path.</value>
		string StoragePath { get; }		
	
		/// <summary>
		/// Gets the download URL.
		/// </summary>
		/// <value>The download URL.</value>
		string DownloadUrl { get; }	
		
		/// <summary>
		/// Gets the manifest file name.
		/// </summary>
		/// <value>The manifest file name.</value>
		string ManifestName { get; }
		
		/// <summary>
		/// Gets the asset bundle unloading policy.
		/// </summary>
		/// <value>The unloading policy.</value>
		EBundleUnloadPolicy UnloadPolicy { get; }
		
		/// <summary>
		/// If set to <c>true</c> delete unused bundles when the manifest is downloaded.
		/// </summary>
		/// <value><c>true</c> if delete unused bundles; otherwise, <c>false</c>.</value>
		bool DeleteUnusedBundles { get; }
		
		/// <summary>
		/// If set to <c>true</c> delete old manifests when the manifest is downloaded.
		/// </summary>
		/// <value><c>true</c> if delete old manifests; otherwise, <c>false</c>.</value>
		bool DeleteOldManifests { get; }
		
		/// <summary>
		/// Gets a value indicating whether this <see cref="IAssetBundleConfig"/> update manifests.
		/// </summary>
		/// <value><c>true</c> if update manifests; otherwise, <c>false</c>.</value>
		bool UpdateManifests { get; }
		
		/// <summary>
		/// Releases the config; it is not expected to be read afterwards.
		/// </summary>
		void Destroy();		
	}
}
