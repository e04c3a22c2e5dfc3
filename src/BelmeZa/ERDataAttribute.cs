#region Using

using System ;
using BelmeZa.Extension.Dotnet;

#endregion

namespace BelmeZa
{
    /// <summary>
    /// Custom attribute used to attach a RData to an enum value. You can get the RData attached
    /// to the specified enum value by calling ERDataUtil.ToRData.
    /// </summary>
    public class ERDataAttribute : Attribute
    {
        /// <summary>
        /// Built once when the attribute is read, so every lookup for the same enum value shares
        /// this instance.
        /// </summary>
        public RData mRData;

        /// <summary>
        /// Arguments are passed to RData unchanged in path, name, type order.
        /// </summary>
        public ERDataAttribute ( string aPath , string aName , Type aType )
        {
            mRData = new RData ( aPath, aName , aType );
        }
    }
}
