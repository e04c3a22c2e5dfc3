namespace BelmeZa
{
    /// <summary>
    /// Destroy All the Assets Loaded
    /// </summary>
    public interface IDestroyable
    {
        /// <summary>
        /// Delete resources loaded
        /// </summary>
        void Destroy();
    }
}
