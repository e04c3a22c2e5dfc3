/*
 * Unload setting read through the bundle config; KeepReferences is the zero default.
 */
namespace BelmeZa.CommonInterface.AssetBundleService
{
	public enum EBundleUnloadPolicy
	{
		KeepReferences = 0,
		DestroyReferences = 1
	}
}
