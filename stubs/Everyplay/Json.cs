// Stand-in for the Everyplay SDK's MiniJSON (EveryplayMiniJSON): not its code; written from what the game's scripts call.
using System.Collections.Generic;
using System.Text.Json;

namespace EveryplayMiniJSON
{
    /// <summary>
    /// JSON to plain objects: objects become Dictionary&lt;string, object&gt;, arrays
    /// List&lt;object&gt;, whole numbers long, other numbers double. Text that is not JSON gives null.
    /// </summary>
    public static class Json
    {
        public static object Deserialize(string aJson)
        {
            if (aJson == null) return null;
            try
            {
                using (JsonDocument document = JsonDocument.Parse(aJson))
                    return Read(document.RootElement);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static object Read(JsonElement aElement)
        {
            switch (aElement.ValueKind)
            {
                case JsonValueKind.Object:
                    var dictionary = new Dictionary<string, object>();
                    foreach (JsonProperty property in aElement.EnumerateObject())
                        dictionary[property.Name] = Read(property.Value);
                    return dictionary;
                case JsonValueKind.Array:
                    var list = new List<object>();
                    foreach (JsonElement item in aElement.EnumerateArray())
                        list.Add(Read(item));
                    return list;
                case JsonValueKind.String:
                    return aElement.GetString();
                case JsonValueKind.Number:
                    long whole;
                    if (aElement.TryGetInt64(out whole)) return whole;
                    return aElement.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }
    }
}
