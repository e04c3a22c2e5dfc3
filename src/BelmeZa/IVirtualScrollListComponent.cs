namespace BelmeZa
{
    /// <summary>
    /// Interface for all component of the VirtualScrollList.
    /// </summary>
    public interface IVirtualScrollListComponent
    {
        #region Methods
        /// <summary>
        /// Every component gets the shared config here.
        /// </summary>
        void Init(IVirtualScrollListConfig aConfig);
        #endregion
    }
}
