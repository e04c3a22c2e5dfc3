// In a namespace of its own so that its using of the library driver wins over the game's LocalizationDriver.
namespace Game.Tests.LocalizationDriverLibrary;

using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using allalor.localization.driver;
using allalor.localization.driver.handlers;
using allalor.localization.driver.messaging;
using allalor.localization.driver.replacement;
using Snowstorm.Serialization.Amf;
using UnityEngine;
using Xunit;

/// <summary>The localization driver (023): sections loaded from Resources (zlib + AMF3), lookups, tags, language switch.</summary>
public class LocalizationTests : IDisposable
{
    /// <summary>
    /// A failure handler that records each miss as section:key and returns the key prefixed with ?,
    /// so tests can check both the fallback text and the order of the misses.
    /// </summary>
    private class RecordingHandler : FailedResourceSearchHandler
    {
        public readonly List<string> Calls = new List<string>();
        public override string Handle(string sectionName, string stringGuid) { Calls.Add(sectionName + ":" + stringGuid); return "?" + stringGuid; }
        public override string Handle(string sectionName, long resourceId) { Calls.Add(sectionName + ":" + resourceId); return "?" + resourceId; }
    }

    /// <summary>
    /// The driver is a shared singleton, so it is reset both in the constructor and in Dispose.
    /// </summary>
    private readonly LocalizationDriver m_Driver;

    public LocalizationTests()
    {
        LocalizationDriverAssembly.Initialize();
        m_Driver = LocalizationDriver.Instance;
        // Dispose also runs at construction, so each test starts from a reset driver in the
        // default language with the default failure handler, whatever the previous test left
        // behind.
        Dispose();
    }

    public void Dispose()
    {
        m_Driver.Reset();
        // Setting Language runs a language change, as the tests below show, so it is skipped when
        // the driver is already in the default language.
        if (m_Driver.Language != LocalizationDriver.DefaultLanguage)
            m_Driver.Language = LocalizationDriver.DefaultLanguage;
        m_Driver.FailedResourceHandler = new DefaultFailedResourceSearchHandler();
    }

    /// <summary>A section in the layout StringSection reads (see there), from (guid, resource id, text) entries.</summary>
    private static LocalizationSection Section(string aName, params (string guid, long id, string text)[] aEntries)
    {
        // Texts are deduplicated and sorted in ordinal order. A text's position in this list is
        // its string index everywhere below.
        List<string> texts = aEntries.Select(e => e.text).Distinct().OrderBy(t => t, StringComparer.Ordinal).ToList();
        var strings = new List<byte>();
        var offsets = new List<int>();
        // sortedByUTF holds the byte offset where each text starts in the concatenated UTF-8
        // strings. For en menu the texts sort as Play {player}, Quit, giving offsets 0 and 13.
        foreach (string text in texts) { offsets.Add(strings.Count); strings.AddRange(Encoding.UTF8.GetBytes(text)); }
        var guids = new List<byte>();
        var byGuid = new List<List<int>>();
        // Entries are sorted by guid, and each row pairs the guid's start offset in the guid bytes
        // with its text index. For menu that gives play as [0, 0] and quit as [4, 1].
        foreach (var e in aEntries.OrderBy(e => e.guid, StringComparer.Ordinal))
        {
            byGuid.Add(new List<int> { guids.Count, texts.IndexOf(e.text) });
            guids.AddRange(Encoding.UTF8.GetBytes(e.guid));
        }
        // No lengths are stored, only start offsets. resourceIdSortedByUTF gives each sorted text
        // the id of the first entry with that text, and sortedByResourceId pairs ids in ascending
        // order with their text indexes.
        return new LocalizationSection
        {
            sectionName = aName, cultureCode = "xx", sortedByUTF = offsets, strings = strings.ToArray(),
            resourceIdSortedByUTF = texts.Select(t => aEntries.First(e => e.text == t).id).ToList(),
            guids = guids.ToArray(), sortedByGuid = byGuid,
            sortedByResourceId = aEntries.OrderBy(e => e.id).Select(e => new List<long> { e.id, texts.IndexOf(e.text) }).ToList()
        };
    }

    /// <summary>Puts the section where the Unity resources loader looks for it, as the game ships it.</summary>
    private static void Publish(string aLanguage, LocalizationSection aSection)
    {
        // The AMF-serialized section is zlib-compressed into memory. The stream is left open, so
        // its bytes can still be read after the ZLibStream has been disposed and flushed.
        var file = new MemoryStream();
        using (var zlib = new ZLibStream(file, CompressionLevel.Optimal, true))
            zlib.Write(AmfUtils.Serialize(aSection));
        // Registered under Localization/<language>/<section>, so the same section name can exist
        // once per language.
        Resources.Register("Localization/" + aLanguage + "/" + aSection.sectionName, new TextAsset(file.ToArray()));
    }

    [Fact]
    public void SectionLoadsAndAnswersInTheCurrentLanguage()
    {
        Publish("en", Section("menu", ("play", 10, "Play {player}"), ("quit", 20, "Quit")));
        Publish("fr", Section("menu", ("play", 10, "Jouer {player}"), ("quit", 20, "Quitter")));

        bool? loaded = null;
        // The callback has already run by the time LoadSection returns, since loaded is checked on
        // the next line.
        m_Driver.LoadSection("menu", ok => loaded = ok);
        Assert.True(loaded);

        // The tag replaces {player} in texts looked up afterwards, in either language.
        Assert.True(m_Driver.AddReplacementTag(new StringReplacementTag("{player}", "Ana")));
        Assert.Equal("Play Ana", m_Driver.GetString("menu", "play"));
        Assert.Equal("Quit", m_Driver.GetString("menu", 20L));

        var changes = new List<string>();
        LocalizationDriver.OnLanguageChangeDelegate onChanged = (p, n) => changes.Add(p + ">" + n);
        m_Driver.OnLanguageChanged += onChanged;
        // Switching to fr reloads the loaded menu section from the fr resource; the event receives
        // the previous and then the new language, en>fr.
        m_Driver.Language = "fr";
        m_Driver.OnLanguageChanged -= onChanged;
        Assert.Equal(new[] { "en>fr" }, changes);
        Assert.Equal("Jouer Ana", m_Driver.GetString(new LocalizationId { sectionName = "menu", stringGuid = "play" }));

        var handler = new RecordingHandler();
        m_Driver.FailedResourceHandler = handler;
        // Misses on an unknown guid or id go to the failure handler, and its return value becomes
        // the result.
        Assert.Equal("?missing", m_Driver.GetString("menu", "missing"));
        Assert.Equal("?99", m_Driver.GetString("menu", 99L));
        Assert.Equal(new[] { "menu:missing", "menu:99" }, handler.Calls);
    }

    [Fact]
    public void ShippedDataLoadsAsTheGameLoadsItAndAnswersTheCodesKeys()
    {
        string previous = Resources.Folder;
        // Restored right after the load, because the lookups below read from sections that are
        // already loaded.
        Resources.Folder = Path.Combine(AppContext.BaseDirectory, "Resources");
        LocalizationDriverExtension.LoadLocalization(null);
        Resources.Folder = previous;

        m_Driver.FailedResourceHandler = new RecordingHandler();
        // The recording handler turns every miss into a ?-prefixed result, so a matching answer
        // has to come from the loaded data.
        Assert.Equal(EAppStringId.Game_Version, m_Driver.GetString(ELocalizationSection.App, EAppStringId.Game_Version));
        Assert.Equal(EUiStringId.Vip_Booth_Unlock_Text, m_Driver.GetString(EUiStringId.GetLocalizationId(EUiStringId.Vip_Booth_Unlock_Text)));
    }

    [Fact]
    public void PrefixRangesResourceIdsAndReverseGuidLookup()
    {
        // The texts sort as Axe, Shield, Sword, Swordfish, so the prefix Sw covers the last two,
        // whose ids are 1 and 2.
        m_Driver.AddSection(Section("items", ("a1", 1, "Sword"), ("a2", 2, "Swordfish"), ("a3", 3, "Shield"), ("a4", 4, "Axe")));

        LocalizerIndexRange range = m_Driver.GetStringIndexRange("items", "Sw");
        Assert.True(range.IsFound);
        Assert.Equal(new[] { "Sword", "Swordfish" }, m_Driver.GetString(range));
        Assert.Equal(new long[] { 1, 2 }, m_Driver.GetResourceIds("items", range));
        // Indexes into a range count from its start: 1 is Swordfish with id 2, while 2 lies past
        // the two-entry range and gives long.MinValue.
        Assert.Equal(2, m_Driver.GetResourceId("items", range, 1));
        Assert.Equal(long.MinValue, m_Driver.GetResourceId("items", range, 2));
        // The empty prefix matches all four texts.
        Assert.Equal(4, m_Driver.GetStringIndexRange("items", "").Length);

        // No text starts with Swords, so the range is not found and yields no strings.
        LocalizerIndexRange none = m_Driver.GetStringIndexRange("items", "Swords");
        Assert.False(none.IsFound);
        Assert.Empty(m_Driver.GetString(none));

        // The reverse lookup needs the whole text; Shiel is only a prefix and gives an empty
        // string.
        Assert.Equal("a3", m_Driver.GetStringGuid("items", "Shield"));
        Assert.Equal(string.Empty, m_Driver.GetStringGuid("items", "Shiel"));
    }

    [Fact]
    public void MissingFilesFailTheLoadAndTheLanguageChangeStillCompletes()
    {
        // hud exists only in en, so the switch to de cannot reload it.
        Publish("en", Section("hud", ("hp", 1, "HP")));
        Publish("en", Section("menu", ("quit", 2, "Quit")));
        Publish("de", Section("menu", ("quit", 2, "Beenden")));
        m_Driver.LoadSection("hud");
        m_Driver.LoadSection("menu");

        bool? loaded = null;
        // A section that has no resource fails to load, and the callback receives false.
        m_Driver.LoadSection("absent", ok => loaded = ok);
        Assert.False(loaded);

        var events = new List<string>();
        LocalizationDriver.OnLanguageChangeFailedDelegate onFailed = (p, n, s) => events.Add("failed " + s);
        LocalizationDriver.OnLanguageChangeDelegate onChanged = (p, n) => events.Add("changed " + n);
        m_Driver.OnLanguageChangeFailure += onFailed;
        m_Driver.OnLanguageChanged += onChanged;
        m_Driver.Language = "de";
        m_Driver.OnLanguageChangeFailure -= onFailed;
        m_Driver.OnLanguageChanged -= onChanged;

        // The change reports the failing hud section first and then still completes to de. hud is
        // unloaded, menu answers in German, and hud lookups fall through to the default handler,
        // which here returns the key hp.
        Assert.Equal(new[] { "failed hud", "changed de" }, events);
        Assert.False(m_Driver.LanguageChangeInProgress);
        Assert.Equal(new[] { "menu" }, m_Driver.LoadedSectionNames);
        Assert.Equal("Beenden", m_Driver.GetString("menu", "quit"));
        Assert.Equal("hp", m_Driver.GetString("hud", "hp"));
    }
}
