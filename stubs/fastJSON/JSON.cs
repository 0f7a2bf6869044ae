// Stands in for fastJSON: JSON.Instance.Parse and ToJSON as the game calls them, handed on to System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;

namespace fastJSON
{
    public sealed class JSON
    {
        public static JSON Instance { get; } = new JSON();

        /// <summary>
        /// Objects come back as Dictionary&lt;string,object&gt; in document order, arrays as List&lt;object&gt;,
        /// integers as long, other numbers as double.
        /// </summary>
        public object Parse(string json)
        {
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                return ToObject(document.RootElement);
            }
        }

        /// <summary>
        /// Writes dictionaries, lists and plain values by their runtime type, without type names.
        /// </summary>
        public string ToJSON(object obj)
        {
            return JsonSerializer.Serialize(obj);
        }

        private static object ToObject(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<string, object> dict = new Dictionary<string, object>();
                    foreach (JsonProperty property in element.EnumerateObject())
                    {
                        dict[property.Name] = ToObject(property.Value);
                    }
                    return dict;
                case JsonValueKind.Array:
                    List<object> list = new List<object>();
                    foreach (JsonElement item in element.EnumerateArray())
                    {
                        list.Add(ToObject(item));
                    }
                    return list;
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    long integer;
                    if (element.TryGetInt64(out integer))
                    {
                        return integer;
                    }
                    return element.GetDouble();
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
