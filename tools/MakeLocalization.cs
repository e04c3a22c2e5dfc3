#!/usr/bin/env dotnet
// Writes Resources/Localization/en/localization_section.bytes, the file LocalizationDriverExtension.LoadLocalization
// loads: a zlib stream holding the AMF3 list of the sections, in the layout StringSection reads. Every text is its
// own key (placeholder data). The keys are those the code asks for: the fields of EAppStringId, EUiStringId and
// EBannerStringId, the localization ids of the template files and the few keys the code names itself.
// Run from the project's root: dotnet run --file tools/MakeLocalization.cs
#:project ../Game.csproj
#:property Nullable=disable
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json.Nodes;
using allalor.localization.driver;
using allalor.localization.driver.messaging;
using Snowstorm.Serialization.Amf;

var keys = new SortedDictionary<string, SortedSet<string>>(StringComparer.Ordinal);
void Add(string aSection, string aKey)
{
    if (!keys.ContainsKey(aSection)) keys[aSection] = new SortedSet<string>(StringComparer.Ordinal);
    keys[aSection].Add(aKey);
}
void Walk(JsonNode aNode)
{
    if (aNode is JsonObject lObject)
    {
        if (lObject["sectionName"] is JsonValue lSection && lObject["stringGuid"] is JsonValue lGuid)
            Add(lSection.GetValue<string>(), lGuid.GetValue<string>());
        foreach (var lPair in lObject) Walk(lPair.Value);
    }
    else if (aNode is JsonArray lArray)
        foreach (JsonNode lItem in lArray) Walk(lItem);
}

foreach (var (lType, lSection) in new[] { (typeof(EAppStringId), ELocalizationSection.App), (typeof(EUiStringId), ELocalizationSection.Ui), (typeof(EBannerStringId), ELocalizationSection.Banner) })
    foreach (FieldInfo lField in lType.GetFields(BindingFlags.Public | BindingFlags.Static))
        Add(lSection, (string)lField.GetValue(null));
foreach (string lFile in Directory.GetFiles("Resources/Templates", "*.json", SearchOption.AllDirectories))
    Walk(JsonNode.Parse(File.ReadAllText(lFile)));
// Keys the code writes out or builds from template values (staff names by index from 0, attendee names from 1).
foreach (string lKey in new[] { "UI_CONVENTION_LEVEL_UP_STAFF", "UI_CONVENTION_LEVEL_UP_VIP_BOOTH", "UI_UNLOCK_THEMED_BOOTHS",
    "SHOP_HARD_CURRENCY_TITLE", "SHOP_HARD_CURRENCY_SUBTITLE", "SHOP_SOFT_CURRENCY_TITLE", "SHOP_SOFT_CURRENCY_SUBTITLE",
    "SHOP_CONBAGS_TITLE", "SHOP_CONBAGS_SUBTITLE", "SHOP_COLLECTIBLES_TITLE", "SHOP_COLLECTIBLES_SUBTITLE",
    "Please confirm", "Do you really want to delete this Save State?", "staff_male_name_0", "staff_female_name_0" })
    Add(ELocalizationSection.Ui, lKey);
Add(ELocalizationSection.Collectible, "COLLECTIBLES_COLLECTION_NORMAL_TITLE");
Add(ELocalizationSection.Vip, "VIP_BRUISE_CAMP_BELL_NAME");
Add(ELocalizationSection.Attendees, "attendee_name_1");
// The step text of tutorial 1, whose asset the start (stubs/Player) stands in for.
Add("Templates", "tutorial_01_tap_feed");

LocalizationDriverAssembly.Initialize();
var sections = new List<object>();
foreach (var (lName, lKeys) in keys)
{
    // Texts and guids are the same sorted keys, so one byte array serves both.
    var lBytes = new List<byte>();
    var lOffsets = new List<int>();
    foreach (string lKey in lKeys) { lOffsets.Add(lBytes.Count); lBytes.AddRange(Encoding.UTF8.GetBytes(lKey)); }
    byte[] lData = lBytes.ToArray();
    sections.Add(new LocalizationSection
    {
        sectionName = lName, cultureCode = "en", sortedByUTF = lOffsets, strings = lData, guids = lData,
        sortedByGuid = lOffsets.Select((lOffset, lIndex) => new List<int> { lOffset, lIndex }).ToList()
    });
}
string path = "Resources/Localization/en/localization_section.bytes";
Directory.CreateDirectory(Path.GetDirectoryName(path));
using (var lZlib = new ZLibStream(File.Create(path), CompressionLevel.SmallestSize))
    lZlib.Write(AmfUtils.Serialize(sections));
Console.WriteLine(path + ": " + string.Join(", ", keys.Select(lPair => lPair.Key + " " + lPair.Value.Count)));
