using System;
using System.Collections.Generic;
using System.Text;
using allalor.localization.driver.messaging;

namespace allalor.localization.driver
{
    /// <summary>
    /// Answers the driver's lookups on one loaded LocalizationSection, whose data is laid out as:
    /// <list type="bullet">
    /// <item>strings: the UTF-8 bytes of every string of the section, back to back, in ascending
    /// byte order (so the strings sharing a prefix form one range); sortedByUTF[i] is the offset
    /// where string i starts, and it ends where string i+1 starts (the last one at the end).</item>
    /// <item>resourceIdSortedByUTF[i]: the resource id of string i.</item>
    /// <item>guids: the UTF-8 bytes of every string guid, back to back, in ascending byte order;
    /// sortedByGuid[k] = [offset of guid k in guids, index i of its string]; guid k ends where
    /// guid k+1 starts (the last one at the end).</item>
    /// <item>sortedByResourceId[k] = [resource id, index i of its string], by ascending resource id.</item>
    /// </list>
    /// Guids and resource ids are found by binary search; strings are decoded once, when first asked for.
    /// </summary>
    public class StringSection : IDisposable
    {
        private static readonly List<int> NoInts = new List<int>();
        private static readonly List<long> NoLongs = new List<long>();
        private static readonly List<List<int>> NoIntRecords = new List<List<int>>();
        private static readonly List<List<long>> NoLongRecords = new List<List<long>>();

        private string[] m_Strings;

        public StringSection(LocalizationSection aSectionData)
        {
            if (aSectionData == null)
                throw new ArgumentNullException("aSectionData");

            SectionData = aSectionData;
            m_Strings = new string[Offsets.Count];
        }

        public LocalizationSection SectionData { get; private set; }

        /// <summary>
        /// Number of strings in the section.
        /// </summary>
        public int Count
        {
            get { return Offsets.Count; }
        }

        private List<int> Offsets { get { return SectionData.sortedByUTF ?? NoInts; } }
        private List<long> ResourceIds { get { return SectionData.resourceIdSortedByUTF ?? NoLongs; } }
        private List<List<int>> GuidRecords { get { return SectionData.sortedByGuid ?? NoIntRecords; } }
        private List<List<long>> ResourceIdRecords { get { return SectionData.sortedByResourceId ?? NoLongRecords; } }

        public bool TryGetString(string aStringGuid, out string aLocalizedString)
        {
            aLocalizedString = null;
            if (aStringGuid == null)
                return false;

            byte[] guid = Encoding.UTF8.GetBytes(aStringGuid);
            int low = 0;
            int high = GuidRecords.Count - 1;
            while (low <= high)
            {
                int middle = low + (high - low) / 2;
                int comparison = GetGuidBytes(middle).SequenceCompareTo(guid);
                if (comparison == 0)
                {
                    aLocalizedString = GetStringAt(GuidRecords[middle][1]);
                    return true;
                }
                if (comparison < 0)
                    low = middle + 1;
                else
                    high = middle - 1;
            }
            return false;
        }

        public bool TryGetString(long aResourceId, out string aLocalizedString)
        {
            aLocalizedString = null;
            int low = 0;
            int high = ResourceIdRecords.Count - 1;
            while (low <= high)
            {
                int middle = low + (high - low) / 2;
                long resourceId = ResourceIdRecords[middle][0];
                if (resourceId == aResourceId)
                {
                    aLocalizedString = GetStringAt((int)ResourceIdRecords[middle][1]);
                    return true;
                }
                if (resourceId < aResourceId)
                    low = middle + 1;
                else
                    high = middle - 1;
            }
            return false;
        }

        /// <summary>
        /// The strings of a found range, in byte order; none for a range that is not found or not valid here.
        /// </summary>
        public IEnumerable<string> GetString(LocalizerIndexRange aIndexRange)
        {
            var result = new List<string>();
            if (aIndexRange.IsFound && aIndexRange.IsValid(Count))
            {
                for (int i = aIndexRange.Start; i <= aIndexRange.End; i++)
                    result.Add(GetStringAt(i));
            }
            return result;
        }

        /// <summary>
        /// The range of the strings that start with aPrefix (all of them for an empty prefix).
        /// </summary>
        public LocalizerIndexRange GetStringIndexRange(string aPrefix)
        {
            byte[] prefix = Encoding.UTF8.GetBytes(aPrefix);

            // Cut to the prefix length, the strings stay in order: those before the prefix compare
            // lower, those starting with it equal, those after it higher.
            int first = FindFirst(i => ComparePrefix(i, prefix) >= 0);
            int afterLast = FindFirst(i => ComparePrefix(i, prefix) > 0);

            var range = new LocalizerIndexRange { SectionName = SectionData.sectionName, Search = aPrefix };
            if (first < afterLast)
            {
                range.Start = first;
                range.End = afterLast - 1;
                range.IsFound = true;
            }
            return range;
        }

        /// <summary>
        /// The guid of the given localized string, or an empty string when no guid names it.
        /// </summary>
        public string GetStringGuid(string aLocalizedString)
        {
            byte[] text = Encoding.UTF8.GetBytes(aLocalizedString);
            int index = FindFirst(i => GetStringBytes(i).SequenceCompareTo(text) >= 0);
            if (index >= Count || !GetStringBytes(index).SequenceEqual(text))
                return string.Empty;

            for (int k = 0; k < GuidRecords.Count; k++)
            {
                if (GuidRecords[k][1] == index)
                    return Encoding.UTF8.GetString(GetGuidBytes(k));
            }
            return string.Empty;
        }

        /// <summary>
        /// Resource id of the aStringIndex-th string of the range; long.MinValue when it is outside the range.
        /// </summary>
        public long GetResourceId(LocalizerIndexRange aIndexRange, int aStringIndex)
        {
            int index = aIndexRange.Start + aStringIndex;
            if (!aIndexRange.IsFound || !aIndexRange.IsValid(Count) || aStringIndex < 0 || index > aIndexRange.End)
                return long.MinValue;

            return ResourceIds[index];
        }

        public IEnumerable<long> GetResourceIds(LocalizerIndexRange aIndexRange)
        {
            var result = new List<long>();
            if (aIndexRange.IsFound && aIndexRange.IsValid(Count))
            {
                for (int i = aIndexRange.Start; i <= aIndexRange.End; i++)
                    result.Add(ResourceIds[i]);
            }
            return result;
        }

        /// <summary>
        /// Lets go of the section data and the decoded strings.
        /// </summary>
        public void Dispose()
        {
            m_Strings = null;
            SectionData = null;
        }

        private string GetStringAt(int aIndex)
        {
            string value = m_Strings[aIndex];
            if (value == null)
                m_Strings[aIndex] = value = Encoding.UTF8.GetString(GetStringBytes(aIndex));
            return value;
        }

        private ReadOnlySpan<byte> GetStringBytes(int aIndex)
        {
            int start = Offsets[aIndex];
            int end = aIndex + 1 < Offsets.Count ? Offsets[aIndex + 1] : SectionData.strings.Length;
            return new ReadOnlySpan<byte>(SectionData.strings, start, end - start);
        }

        private ReadOnlySpan<byte> GetGuidBytes(int aRecord)
        {
            int start = GuidRecords[aRecord][0];
            int end = aRecord + 1 < GuidRecords.Count ? GuidRecords[aRecord + 1][0] : SectionData.guids.Length;
            return new ReadOnlySpan<byte>(SectionData.guids, start, end - start);
        }

        private int ComparePrefix(int aIndex, byte[] aPrefix)
        {
            ReadOnlySpan<byte> text = GetStringBytes(aIndex);
            return text.Slice(0, Math.Min(text.Length, aPrefix.Length)).SequenceCompareTo(aPrefix);
        }

        /// <summary>
        /// First string index for which aTest holds (Count when none), aTest being false then true along the strings.
        /// </summary>
        private int FindFirst(Func<int, bool> aTest)
        {
            int low = 0;
            int high = Count;
            while (low < high)
            {
                int middle = low + (high - low) / 2;
                if (aTest(middle))
                    high = middle;
                else
                    low = middle + 1;
            }
            return low;
        }
    }
}
