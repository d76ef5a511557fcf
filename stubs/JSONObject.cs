// Stand-in for the JSONObject plug-in: the members the scripts call, with the parsing handed on to
// System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;

public class JSONObject
{
    private readonly JsonElement element;

    /// <summary>
    /// maxDepth, storeExcessLevels and strict are ignored in this stub, while the plug-in takes
    /// them into account when parsing.
    /// </summary>
    public JSONObject(string str, int maxDepth, bool storeExcessLevels, bool strict) : this(JsonDocument.Parse(str).RootElement)
    {
    }

    private JSONObject(JsonElement element)
    {
        this.element = element;
    }

    public JSONObject this[string key]
    {
        get
        {
            JsonElement value;
            return element.ValueKind == JsonValueKind.Object && element.TryGetProperty(key, out value) ? new JSONObject(value) : null;
        }
    }

    /// <summary>
    /// For a JSON object this stub gives an empty list, and a new list on each read, unlike the
    /// plug-in, whose list field also holds an object's values and keeps its contents between
    /// reads.
    /// </summary>
    public List<JSONObject> list
    {
        get
        {
            List<JSONObject> items = new List<JSONObject>();
            if (element.ValueKind == JsonValueKind.Array)
            {
                foreach (JsonElement item in element.EnumerateArray())
                    items.Add(new JSONObject(item));
            }
            return items;
        }
    }

    public string str
    {
        get { return element.ValueKind == JsonValueKind.String ? element.GetString() : null; }
    }
}
