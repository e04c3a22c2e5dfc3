using System;

namespace com.garrarel.snowstorm.versioning.loaders
{
    /// <summary>
    /// Loads versioned JSON files by their path relative to a base path (a server URL or a local
    /// resources folder); subclasses do the actual loading.
    /// </summary>
    public abstract class JSONLoader
    {
        private string basePath;

        protected JSONLoader(string basePath)
        {
            SetBasepath(basePath);
        }

        /// <summary>
        /// Relative paths are appended to it as they are, so it normally ends with a '/'.
        /// </summary>
        public void SetBasepath(string basePath)
        {
            this.basePath = basePath ?? string.Empty;
        }

        /// <summary>
        /// Loads basePath + relativePath at the given content version; completionCallback gets the
        /// text, or null when it could not be loaded.
        /// </summary>
        public void Load(string relativePath, int version, Action<string> completionCallback)
        {
            LoadImpl(basePath + relativePath, version, completionCallback);
        }

        protected abstract void LoadImpl(string path, int version, Action<string> completionCallback);

        /// <summary>
        /// A path without a scheme ("http://", "file://"...) names a local resource.
        /// </summary>
        public static bool IsLocalPath(string path)
        {
            return path.IndexOf("://", StringComparison.Ordinal) < 0;
        }
    }
}
