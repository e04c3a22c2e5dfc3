namespace BelmeZa
{
    using System.Collections;

    /// <summary>
    /// Handler for caching AtlasMaker components
    /// Loading a component for the first time will call the Loader callback,
    /// Loading other components afterwards will be available instantly
    /// </summary>
    internal interface IAtlasMakerCacheHandle<T> where T : class
    {
        /// <summary>
        /// Raised when the load finishes; subscribers must unsubscribe so released owners are not
        /// called back.
        /// </summary>
        event System.Action LoadComplete;

        /// <summary>
        /// Removes a usage to the cache,
        /// there may not be anymore usage afterwards and the object may be unloaded
        /// </summary>
        void Release();

        /// <summary>
        /// Adds an usage to the cache, 
        /// to make sure the object wont be unloaded while still needed
        /// </summary>
        void IncreaseCount();

        T CachedObject { get; }

        /// <summary>
        /// True when the asynchronous loader finished executing
        /// </summary>
        bool IsLoaded { get; }

        /// <summary>
        /// Current state of the cache
        /// </summary>
        AtlasMakerCacheState State { get; }
        /// <summary>
        /// Asynchronous loader; IsLoaded becomes true when it completes.
        /// </summary>
        IEnumerator Load();
    }
}
