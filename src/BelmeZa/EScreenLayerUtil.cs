using BelmeZa.Extension.Dotnet;




namespace BelmeZa
{
    public static class EScreenLayerUtil
    {
        /// <summary>
        /// Get the layer associated to an enum. The enum must be decorated with the attribute EScreenLayerAttribute
        /// </summary>
        public static ScreenManager.Layer ToScreenLayer(this System.Enum aEnumeration)
        {
            EScreenLayerAttribute attr = aEnumeration.GetAttributeExt<EScreenLayerAttribute>();
            // Returns null both when no ScreenManager exists yet and when the enum value lacks the
            // attribute, so callers cannot tell which case occurred.
            if (ScreenManager.IsInstantiated && attr != null)
            {
                // The layer is looked up by name, so the attribute string must match a configured
                // layer name exactly.
                return ScreenManager.Instance.GetLayerByName(attr.m_Layer);
            }
            return null;
        }
    }
}
