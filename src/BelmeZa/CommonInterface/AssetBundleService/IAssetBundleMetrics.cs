using System;
using System.Collections.Generic;
using BelmeZa.CommonInterface.AssetBundleService;

namespace BelmeZa.CommonInterface.AssetBundleService
{	
	/// <summary>
	/// Interface to get metrics from <see cref="IAssetBundleService"/> service
	/// </summary>  
	public interface IAssetBundleMetrics
	{
		/// <summary>
		/// The list of method called of the <see cref="IAssetBundleService"/> service
		/// </summary>
		/// <value>The registered method calls.</value>
		List<string> RegisteredMethodCalls { get; }
		
		/// <summary>
		/// An array of metrics (one metrics for each asset bundle)
		/// </summary>
		Dictionary<IBundleInfo, IRuntimeBundleMetric> MetricsByBundle { get; }
		
		/// <summary>
		/// Gets a value indicating whether this instance is ready.
		/// </summary>
		/// <value><c>true</c> if this instance is ready; otherwise, <c>false</c>.</value>
		bool Ready { get; }

		/// <summary>
		/// Raised when a method call is recorded through RegisterMethodCall.
		/// </summary>
		event Action<string> MethodCallRegistered;

		/// <summary>
		/// Records a call on the service by class and method name, with optional extra text and any
		/// number of parameter strings.
		/// </summary>
		void RegisterMethodCall(string aClassName, string aMethodName, string aAdditionalInfo, params string[] aParam);

		/// <summary>
		/// Sets up the metrics; Ready tells whether the instance can be read.
		/// </summary>
		void Init();
		
		void Destroy();

		/// <summary>
		/// Returns the metric kept for the given bundle, the same key used by MetricsByBundle.
		/// </summary>
		IRuntimeBundleMetric GetMetricByBundle(IBundleInfo aBundle);
	}
}
