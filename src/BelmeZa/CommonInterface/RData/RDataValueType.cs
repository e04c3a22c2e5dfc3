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
		/// <summary>A value with no source of its own (the default of RDataValue).</summary>
		OnlyValue,
	}
}
