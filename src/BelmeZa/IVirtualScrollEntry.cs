namespace BelmeZa
{
    /// <summary>
    /// Interface to retrieve data.
    /// </summary>
    public interface IVirtualScrollEntry : IDestroyable
    {
        #region Properties
        /// <summary>
        /// RData is used as stated by its type; Data carries the raw payload.
        /// </summary>
        RData RData
        {
            get;
        }

        object Data
        {
            get;
        }

        #endregion
    }
}
