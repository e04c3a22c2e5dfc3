using System.Collections.Generic;

/// <summary>
/// The doober comparer stands apart: EDooberType comes into the build with its DooberAttribute.
/// </summary>
public static partial class EnumComparer
{
    public static readonly IEqualityComparer<EDooberType> DooberEnumComparer = EqualityComparer<EDooberType>.Default;
}
