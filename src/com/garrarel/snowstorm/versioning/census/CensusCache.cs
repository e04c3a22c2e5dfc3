/*
 * Keeps census items keyed by Id. CensusLoadingUtils clears and refills it only after a census
 * file reads successfully, so a failed load keeps the previous items.
 */
using allalor.common.caching;
using allalor.common.patterns;

namespace com.garrarel.snowstorm.versioning.census
{
    /// <summary>
    /// The items of the census loaded last, by id.
    /// </summary>
    public class CensusCache : Singleton<CensusCache>
    {
        private readonly Cache<CensusItem, string> m_Cache = new Cache<CensusItem, string>(item => item.Id);

        private CensusCache()
        {
        }

        public Cache<CensusItem, string> Cache
        {
            get { return m_Cache; }
        }

        /// <summary>
        /// Clearing before the refill drops ids the newer census no longer lists.
        /// </summary>
        public void Clear()
        {
            m_Cache.Clear();
        }
    }
}
