/*
 * Reports the enum name of the main reference resolution held by ResolutionManager, or an empty
 * string when none is set.
 */
using BelmeZa.Extension.Dotnet;

namespace BelmeZa.AtlasMaker.Bridge
{
    public class Resolution : IResolution
    {
        public Resolution()
        {
            
        }

        public string MainResolutionReferenceName
        {
            get
            {
                return ResolutionManager.MainResolutionReference.IsNotNullExt() ? ResolutionManager.MainResolutionReference.m_ResolutionNameInEnum : string.Empty;
            }
        }
    }
}
