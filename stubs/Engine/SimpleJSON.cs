// Stand-in for SimpleJSON (not served by NuGet): the nodes the scripts read; parsing is System.Text.Json's.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace SimpleJSON
{
    // a node that isn't there reads as an empty one
    public class JSONNode
    {
        public virtual JSONNode this[int aIndex] => new JSONNode();
        public virtual JSONNode this[string aKey] => new JSONNode();
        public virtual string Value => null;
        public JSONObject AsObject => this as JSONObject;
        public static implicit operator string(JSONNode d) => d?.Value;
    }

    public class JSONArray : JSONNode
    {
        internal List<JSONNode> list = new();
        public int Count => list.Count;
        public override JSONNode this[int aIndex] => aIndex >= 0 && aIndex < list.Count ? list[aIndex] : new JSONNode();
    }

    public class JSONObject : JSONNode
    {
        internal Dictionary<string, JSONNode> dict = new();
        public override JSONNode this[string aKey] => dict.GetValueOrDefault(aKey) ?? new JSONNode();
    }

    public class JSONString : JSONNode
    {
        readonly string value;
        public JSONString(string aData) => value = aData;
        public override string Value => value;
    }

    public static class JSON
    {
        public static JSONNode Parse(string aJSON) => From(JsonDocument.Parse(aJSON).RootElement);

        static JSONNode From(JsonElement e) => e.ValueKind switch
        {
            JsonValueKind.Array => new JSONArray { list = e.EnumerateArray().Select(From).ToList() },
            JsonValueKind.Object => new JSONObject { dict = e.EnumerateObject().ToDictionary(p => p.Name, p => From(p.Value)) },
            JsonValueKind.String => new JSONString(e.GetString()),
            _ => new JSONString(e.GetRawText())
        };
    }
}
