/*
 * The async operation returned by the bundle service's load calls, with an added progress event.
 */
using System;

namespace BelmeZa.CommonInterface.AssetBundleService
{
	public interface IAssetBundleSystemInit : IAsyncOperation
	{		
		event Action<IProgress> OnProgress;		
	}
}
