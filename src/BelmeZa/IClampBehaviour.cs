/*
 * Declares the list's clamp component. The item container runs every translated or requested local
 * position through Clamp before it assigns the position.
 */
using BelmeZa;
using UnityEngine;

namespace BelmeZa
{
    public interface IClampBehaviour : IVirtualScrollListComponent
    {
        #region Methods
        Vector3 Clamp(Vector3 aValue);
        bool ClampIfRequired(ref Vector3 aValue);

        #endregion

        #region Properties
        Vector2 LowClampBounds
        {
            get;
        }

        Vector2 HighClampBounds
        {
            get;
        }

        #endregion
    }
}
