using System;

/// <summary>
/// Enum helpers.
/// </summary>
public static class EnumUtil
{
    /// <summary>
    /// The member of T named aName (case ignored), or aDefault when no member has that name; digits
    /// are not taken as a value.
    /// </summary>
    public static T Parse<T>(string aName, T aDefault) where T : struct
    {
        if (!string.IsNullOrEmpty(aName))
        {
            foreach (string lName in Enum.GetNames(typeof(T)))
            {
                if (string.Equals(lName, aName.Trim(), StringComparison.OrdinalIgnoreCase))
                {
                    return (T)Enum.Parse(typeof(T), lName);
                }
            }
        }
        return aDefault;
    }
}
