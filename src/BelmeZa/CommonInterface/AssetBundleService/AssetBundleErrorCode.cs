/*
 * Asset bundle error codes: general codes start at 1 and bundle codes at 10, so Generic is 2,
 * ManifestDeserialization is 11 and ArgumentError is 18.
 */
namespace BelmeZa.CommonInterface.AssetBundleService {
    public enum AssetBundleErrorCode {
        Unhandled = 1,
        Generic,
        KeyNotFound,
        //Bundles errors
        DownloadFile = 10,
        ManifestDeserialization,
        UnexpectedAssetStringFormating,
        LoadBundleInfo,
        LoadingBundleTwice,
        DestroyingBundleInUse,
        AssetGuidNotInBundle,
        ConfigNotLoaded,
        ArgumentError
    }
}
