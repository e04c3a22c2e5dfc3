using System;
using FullSerializer;

namespace com.garrarel.snowstorm.versioning.census
{
    /// <summary>
    /// One versioned content file listed in a census: its id, the kind of item ("TEMPLATE" for a
    /// template file), the class its content is read as, and the content version it changed in last.
    /// </summary>
    [Serializable]
    public class CensusItem
    {
        [fsProperty("id")]
        public string Id;

        [fsProperty("type")]
        public string CensusItemType;

        [fsProperty("cname")]
        public string CName;

        [fsProperty("version")]
        public int Version;

        /// <summary>
        /// Where the file is, relative to the content base path: e.g. templates/V3/MyId.json. The id
        /// is the file name, so each id has its own entry in the local download cache.
        /// </summary>
        public string FilePath
        {
            get { return (CensusItemType ?? "item").ToLowerInvariant() + "s/V" + Version + "/" + Id + ".json"; }
        }

        public override string ToString()
        {
            return CensusItemType + " " + Id + " (" + CName + ") v" + Version;
        }
    }

    /// <summary>
    /// The census file: the content version it describes and its items.
    /// </summary>
    [Serializable]
    public class CensusFile
    {
        [fsProperty("version")]
        public int Version;

        [fsProperty("items")]
        public System.Collections.Generic.List<CensusItem> Items;
    }
}
