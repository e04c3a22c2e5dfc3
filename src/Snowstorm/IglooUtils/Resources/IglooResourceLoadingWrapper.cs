namespace Snowstorm.IglooUtils.Resources
{
    /// <summary>
    /// The one place where Snowstorm libraries load Unity resources: a path without extension under
    /// a Resources folder; null when there is no such asset.
    /// </summary>
    public static class IglooResourceLoadingWrapper
    {
        public static T Load<T>(string path) where T : UnityEngine.Object
        {
            return UnityEngine.Resources.Load<T>(path);
        }
    }
}
