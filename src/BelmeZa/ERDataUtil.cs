#region Using

using System ;
using BelmeZa.Extension.Dotnet;

#endregion

namespace BelmeZa
{
    /// <summary>
    /// Utility class used to simplify the use of ERData attached to enumeration.
    /// </summary>
    public static class ERDataUtil
    {

        /// <summary>
        /// Returns null when the enum value carries no ERDataAttribute, so callers must check
        /// before use.
        /// </summary>
        public static RData ToRData ( this Enum aEnumeration )
        {
            ERDataAttribute lERDataAt = EnumExtension.GetAttributeExt< ERDataAttribute>( aEnumeration ) ;
            if ( lERDataAt == null )
                return null ;

            return lERDataAt.mRData ;
        }
    }

}
