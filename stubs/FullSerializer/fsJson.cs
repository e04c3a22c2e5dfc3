// Stand-in for FullSerializer: not its code; written from what the game's scripts call.
// The JSON text itself is read and written by System.Text.Json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

namespace FullSerializer
{
    /// <summary>
    /// Reads JSON text into fsData. Only the first value of the text is read: text after it (e.g. a
    /// separator and a second document) is ignored.
    /// </summary>
    public static class fsJsonParser
    {
        public static fsResult Parse(string aInput, out fsData aData)
        {
            aData = null;
            if (string.IsNullOrEmpty(aInput))
                return fsResult.Fail("No JSON text to parse");

            try
            {
                var reader = new Utf8JsonReader(Encoding.UTF8.GetBytes(aInput), new JsonReaderOptions
                {
                    AllowMultipleValues = true,
                    AllowTrailingCommas = true,
                    CommentHandling = JsonCommentHandling.Skip
                });
                using (JsonDocument document = JsonDocument.ParseValue(ref reader))
                {
                    aData = FromElement(document.RootElement);
                }
                return fsResult.Success;
            }
            catch (JsonException e)
            {
                return fsResult.Fail("Invalid JSON: " + e.Message);
            }
        }

        public static fsData Parse(string aInput)
        {
            fsData data;
            Parse(aInput, out data).AssertSuccess();
            return data;
        }

        private static fsData FromElement(JsonElement aElement)
        {
            switch (aElement.ValueKind)
            {
                case JsonValueKind.Object:
                    var members = new Dictionary<string, fsData>();
                    foreach (JsonProperty property in aElement.EnumerateObject())
                        members[property.Name] = FromElement(property.Value);
                    return new fsData(members);
                case JsonValueKind.Array:
                    var items = new List<fsData>();
                    foreach (JsonElement item in aElement.EnumerateArray())
                        items.Add(FromElement(item));
                    return new fsData(items);
                case JsonValueKind.String:
                    return new fsData(aElement.GetString());
                case JsonValueKind.Number:
                    long whole;
                    string raw = aElement.GetRawText();
                    if (raw.IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && aElement.TryGetInt64(out whole))
                        return new fsData(whole);
                    return new fsData(aElement.GetDouble());
                case JsonValueKind.True:
                    return fsData.True;
                case JsonValueKind.False:
                    return fsData.False;
                default:
                    return fsData.Null;
            }
        }
    }

    /// <summary>
    /// Writes fsData as JSON text, on one line or indented.
    /// </summary>
    public static class fsJsonPrinter
    {
        public static string CompressedJson(fsData aData)
        {
            return Print(aData, false);
        }

        public static string PrettyJson(fsData aData)
        {
            return Print(aData, true);
        }

        private static string Print(fsData aData, bool aIndented)
        {
            using (var stream = new MemoryStream())
            {
                using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = aIndented, SkipValidation = false }))
                {
                    Write(writer, aData);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        private static void Write(Utf8JsonWriter aWriter, fsData aData)
        {
            switch (aData.Type)
            {
                case fsDataType.Object:
                    aWriter.WriteStartObject();
                    foreach (KeyValuePair<string, fsData> member in aData.AsDictionary)
                    {
                        aWriter.WritePropertyName(member.Key);
                        Write(aWriter, member.Value);
                    }
                    aWriter.WriteEndObject();
                    break;
                case fsDataType.Array:
                    aWriter.WriteStartArray();
                    foreach (fsData item in aData.AsList)
                        Write(aWriter, item);
                    aWriter.WriteEndArray();
                    break;
                case fsDataType.String:
                    aWriter.WriteStringValue(aData.AsString);
                    break;
                case fsDataType.Int64:
                    aWriter.WriteNumberValue(aData.AsInt64);
                    break;
                case fsDataType.Double:
                    double value = aData.AsDouble;
                    // JSON has no NaN or infinity: they are written as strings, which the reader
                    // turns back into numbers for a numeric member.
                    if (double.IsNaN(value) || double.IsInfinity(value))
                        aWriter.WriteStringValue(value.ToString(CultureInfo.InvariantCulture));
                    else
                        aWriter.WriteNumberValue(value);
                    break;
                case fsDataType.Boolean:
                    aWriter.WriteBooleanValue(aData.AsBool);
                    break;
                default:
                    aWriter.WriteNullValue();
                    break;
            }
        }
    }
}
