/*
 * Progress as an absolute current value and total plus a percent, with child progress entries
 * nested below it.
 */
using System.Collections.Generic;

namespace BelmeZa.CommonInterface.AssetBundleService
{
	public interface IProgress
	{
		List<IProgress> Children { get; }
		
		float AbsoluteCurrent { get; set; }
		float AbsoluteTotal { get; set; }
		float Percent { get; }
	}
}
