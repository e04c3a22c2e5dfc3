using BelmeZa;

/// <summary>
/// RData.IsNullOrEmpty callable on the value itself.
/// </summary>
public static class RDataExtension
{
    public static bool IsNullOrEmpty(this RData aRData)
    {
        return RData.IsNullOrEmpty(aRData);
    }
}
