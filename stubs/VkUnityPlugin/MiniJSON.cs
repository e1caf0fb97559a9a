// Stand-in for the VK Unity plugin (a social network's sign-in and API): its JSON reader, handing on to System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;

namespace com.calroRix.VkUnityPlugin.MiniJSON
{
    public static class Json
    {
        /// <summary>Objects become Dictionary&lt;string,object&gt;, arrays List&lt;object&gt;, integers long,
        /// other numbers double; invalid JSON gives null.</summary>
        public static object Deserialize(string json)
        {
            if (json == null) return null;
            try
            {
                using (var doc = JsonDocument.Parse(json)) return ToObject(doc.RootElement);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        static object ToObject(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var dict = new Dictionary<string, object>();
                    foreach (var p in e.EnumerateObject()) dict[p.Name] = ToObject(p.Value);
                    return dict;
                case JsonValueKind.Array:
                    var list = new List<object>();
                    foreach (var item in e.EnumerateArray()) list.Add(ToObject(item));
                    return list;
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number:
                    long l;
                    if (e.TryGetInt64(out l)) return l;
                    return e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }
    }
}
