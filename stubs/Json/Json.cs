// Replacement for MiniJSON's Json class: hands on to System.Text.Json. Objects come back as
// Dictionary<string, object>, arrays as List<object>, numbers as long or double.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

public static class Json
{
    public static object Deserialize(string json)
    {
        using (var document = JsonDocument.Parse(json)) return Value(document.RootElement);
    }

    public static string Serialize(object obj) => JsonSerializer.Serialize(obj);

    static object Value(JsonElement element)
    {
        switch (element.ValueKind)
        {
            case JsonValueKind.Object: return element.EnumerateObject().ToDictionary(p => p.Name, p => Value(p.Value));
            case JsonValueKind.Array: return element.EnumerateArray().Select(Value).ToList();
            case JsonValueKind.String: return element.GetString();
            case JsonValueKind.Number: return element.TryGetInt64(out long whole) ? whole : (object)element.GetDouble();
            case JsonValueKind.True: return true;
            case JsonValueKind.False: return false;
            default: return null;
        }
    }
}
