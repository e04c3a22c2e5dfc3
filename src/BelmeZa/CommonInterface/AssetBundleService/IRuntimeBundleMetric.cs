/*
 * Runtime state of one bundle for metrics: its info, its download and open flags, its download
 * percent, the names of its full and loaded content, and its dependencies.
 */
using System.Collections.Generic;
using BelmeZa.CommonInterface.AssetBundleService;

namespace BelmeZa.CommonInterface.AssetBundleService
{
	/// <summary>
	/// Summary informations about an asset bundle
	/// </summary>
	public interface IRuntimeBundleMetric
	{
		IBundleInfo Bundle { get; }
		
		bool KeepOpen { get; set; }
		bool IsOpeningAsync { get; set; }
		bool IsDownloadingBundle { get; set; }
		float DownloadPercent { get; set; }
		
		bool IsLoadingFromFile { get; set; }
		
		bool IsOpen { get; set; }
		
		bool DependenciesAreOpened { get; set; }
		
		IList<string> BundleContent { get; }
		
		IList<string> LoadedContent { get; set; }
		
		/// <summary>
		/// Points to the dependencies' own metric objects rather than to their bundle names.
		/// </summary>
		IList<IRuntimeBundleMetric> Dependency { get; set; }
	}
}
