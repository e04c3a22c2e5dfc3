// Stand-in for the MiniJSON parser: jsonDecode turns JSON text into plain objects (Dictionary<string, object>,
// List<object>, string, double, bool or null), as the coupon manager reads its reply; null when the text is no JSON.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

public static class MiniJSON
{
    public static object jsonDecode(string aJson)
    {
        try
        {
            using (JsonDocument document = JsonDocument.Parse(aJson))
                return ToObject(document.RootElement);
        }
        catch (JsonException)
        {
            return null;
        }
    }

    private static object ToObject(JsonElement aElement)
    {
        switch (aElement.ValueKind)
        {
            case JsonValueKind.Object: return aElement.EnumerateObject().ToDictionary(p => p.Name, p => ToObject(p.Value));
            case JsonValueKind.Array: return aElement.EnumerateArray().Select(ToObject).ToList();
            case JsonValueKind.String: return aElement.GetString();
            case JsonValueKind.Number: return aElement.GetDouble();
            case JsonValueKind.True: return true;
            case JsonValueKind.False: return false;
            default: return null;
        }
    }
}
