/*
 * Atlas access by enum index to entries and atlas data, plus the main atlas, rebuilding and every
 * entry.
 */
namespace BelmeZa
{
    using System.Collections.Generic;

    public interface IAtlasIgloo
    {
        RData GetEntry(int aEnumIndex);

        AtlasData GetAtlasData(int aEnumIndex);

        AtlasData GetMainAtlasData();

        void Rebuild();

        string name { get; }
        List<RData> AllAtlasRData { get; }
    }
}
