// Stands in for the JSON plug-in the scripts use (class JSONObject): a JSON tree the scripts build
// request bodies with and read server answers from. Parsing hands on to System.Text.Json.
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

public class JSONObject
{
    enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

    Type type = Type.NULL;
    // Values of an array, or of an object in field order (names in keys); null for other types.
    public List<JSONObject> list;
    public string str;
    public bool b;

    List<string> keys;
    double n;
    long l;
    bool isInt;

    public float f { get { return (float)n; } }
    public long i { get { return isInt ? l : (long)n; } }
    public bool IsNull { get { return type == Type.NULL; } }

    // A new tree is null until the first AddField (object) or Add (array).
    public JSONObject() { }

    // Text that is not JSON (for example the empty body of a failed request) gives a null
    // object, as the plug-in does; the scripts then find no fields. The other arguments are the
    // plug-in's depth and strictness settings and change nothing here.
    public JSONObject(string text, int maxDepth = -2, bool storeExcessLevels = false, bool strict = false)
    {
        try
        {
            using (JsonDocument doc = JsonDocument.Parse(text ?? string.Empty))
            {
                Read(doc.RootElement);
            }
        }
        catch (JsonException)
        {
            type = Type.NULL;
            list = null;
            keys = null;
        }
    }

    void Read(JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                type = Type.OBJECT;
                list = new List<JSONObject>();
                keys = new List<string>();
                foreach (JsonProperty p in e.EnumerateObject())
                {
                    JSONObject child = new JSONObject();
                    child.Read(p.Value);
                    keys.Add(p.Name);
                    list.Add(child);
                }
                break;
            case JsonValueKind.Array:
                type = Type.ARRAY;
                list = new List<JSONObject>();
                foreach (JsonElement item in e.EnumerateArray())
                {
                    JSONObject child = new JSONObject();
                    child.Read(item);
                    list.Add(child);
                }
                break;
            case JsonValueKind.String:
                type = Type.STRING;
                str = e.GetString();
                break;
            case JsonValueKind.Number:
                type = Type.NUMBER;
                isInt = e.TryGetInt64(out l);
                n = isInt ? l : e.GetDouble();
                break;
            case JsonValueKind.True:
            case JsonValueKind.False:
                type = Type.BOOL;
                b = e.GetBoolean();
                break;
            default:
                type = Type.NULL;
                break;
        }
    }

    public void AddField(string name, string value)
    {
        AddField(name, new JSONObject { type = Type.STRING, str = value });
    }

    public void AddField(string name, bool value)
    {
        AddField(name, new JSONObject { type = Type.BOOL, b = value });
    }

    public void AddField(string name, int value)
    {
        AddField(name, new JSONObject { type = Type.NUMBER, isInt = true, l = value, n = value });
    }

    public void AddField(string name, JSONObject value)
    {
        if (type == Type.NULL)
        {
            type = Type.OBJECT;
            list = new List<JSONObject>();
            keys = new List<string>();
        }
        keys.Add(name);
        list.Add(value);
    }

    public void Add(JSONObject value)
    {
        if (type == Type.NULL)
        {
            type = Type.ARRAY;
            list = new List<JSONObject>();
        }
        list.Add(value);
    }

    // The first field of that name, or null when there is none (or this is not an object).
    public JSONObject GetField(string name)
    {
        if (type != Type.OBJECT)
        {
            return null;
        }
        int index = keys.IndexOf(name);
        return index < 0 ? null : list[index];
    }

    public bool HasField(string name)
    {
        return GetField(name) != null;
    }

    // Compact JSON; strings are escaped as JSON requires, other characters are kept as they are.
    public override string ToString()
    {
        using (MemoryStream stream = new MemoryStream())
        {
            using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
            {
                Write(writer);
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }
    }

    void Write(Utf8JsonWriter writer)
    {
        switch (type)
        {
            case Type.OBJECT:
                writer.WriteStartObject();
                for (int k = 0; k < list.Count; k++)
                {
                    writer.WritePropertyName(keys[k]);
                    list[k].Write(writer);
                }
                writer.WriteEndObject();
                break;
            case Type.ARRAY:
                writer.WriteStartArray();
                foreach (JSONObject item in list)
                {
                    item.Write(writer);
                }
                writer.WriteEndArray();
                break;
            case Type.STRING:
                if (str == null)
                {
                    writer.WriteNullValue();
                }
                else
                {
                    writer.WriteStringValue(str);
                }
                break;
            case Type.NUMBER:
                if (isInt)
                {
                    writer.WriteNumberValue(l);
                }
                else
                {
                    writer.WriteNumberValue(n);
                }
                break;
            case Type.BOOL:
                writer.WriteBooleanValue(b);
                break;
            default:
                writer.WriteNullValue();
                break;
        }
    }
}
