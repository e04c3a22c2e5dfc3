namespace BelmeZa.CommonInterface.RData 
{
    /// <summary>
    /// Undefined comes first, so it is the default value.
    /// </summary>
    public enum RDataValueType
	{
		Undefined,
		Resources,
		Scene,
		AssetBundle,
		AssetBundleScene,				
	}
}
