using System;
using allalor.common.log;
using com.garrarel.snowstorm.versioning.census;
using FullSerializer;

namespace com.garrarel.snowstorm.versioning.loaders
{
    /// <summary>
    /// Loads a census file and makes its items the content of the CensusCache.
    /// </summary>
    public static class CensusLoadingUtils
    {
        /// <summary>
        /// The callback gets false, and the cache is left as it was, when the file cannot be loaded
        /// or read.
        /// </summary>
        public static void Load(string aCensusFilePath, int aCensusVersion, JSONLoader aLoader, Action<bool> aOnCensusFileLoaded)
        {
            aLoader.Load(aCensusFilePath, aCensusVersion, text => aOnCensusFileLoaded(OnCensusText(aCensusFilePath, text)));
        }

        private static bool OnCensusText(string aCensusFilePath, string aText)
        {
            if (aText == null)
            {
                Log.Error("Census '{0}' could not be loaded.", aCensusFilePath);
                return false;
            }

            CensusFile census = null;
            fsData data;
            fsResult result = fsJsonParser.Parse(aText, out data);
            if (result.Succeeded)
                result += new fsSerializer().TryDeserialize(data, ref census);
            if (result.Failed || census == null || census.Items == null)
            {
                Log.Error("Census '{0}' could not be read: {1}", aCensusFilePath, result.FormattedMessages);
                return false;
            }

            CensusCache cache = CensusCache.Instance;
            cache.Clear();
            foreach (CensusItem item in census.Items)
                cache.Cache.Put(item);
            return true;
        }
    }
}
