/*
 * Target platforms for asset bundles, each given a fixed explicit integer value.
 */
namespace BelmeZa.CommonInterface.AssetBundleService
{
	public enum AssetBundlePlatform
	{
		iOS = 0,
		Android = 1,
		StandaloneWindows = 2,
		WebPlayer = 3,
		PS4 = 4,
		XboxOne = 5,
		WebGL = 6,
		StandaloneOSXUniversal = 7
	}
}
