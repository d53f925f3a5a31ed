// Stand-in for the JSONObject plug-in (JSONObject / JSONArray / JSONValue): a JSON tree read and written through Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

enum JSONValueType { String, Number, Object, Array, Boolean, Null }

public class JSONValue
{
    internal JSONValueType Type { get; private set; }
    public string Str { get; private set; }
    public double Number { get; private set; }
    public double Numb { get { return Number; } }
    public JSONObject Obj { get; private set; }
    public JSONArray Array { get; private set; }
    public bool Boolean { get; private set; }

    internal JSONValue(JSONValueType type) { Type = type; }
    public JSONValue(string value) { Type = value == null ? JSONValueType.Null : JSONValueType.String; Str = value; }
    public JSONValue(double value) { Type = JSONValueType.Number; Number = value; }
    public JSONValue(bool value) { Type = JSONValueType.Boolean; Boolean = value; }
    public JSONValue(JSONObject value) { Type = value == null ? JSONValueType.Null : JSONValueType.Object; Obj = value; }
    public JSONValue(JSONArray value) { Type = value == null ? JSONValueType.Null : JSONValueType.Array; Array = value; }

    /// <summary>
    /// Unlike the JSONObject plug-in, which also converts a double implicitly, this stub has no
    /// implicit conversion from a number, so a number must be passed as new JSONValue(value).
    /// </summary>
    public static implicit operator JSONValue(string value) { return new JSONValue(value); }
    public static implicit operator JSONValue(bool value) { return new JSONValue(value); }
    public static implicit operator JSONValue(JSONObject value) { return new JSONValue(value); }
    public static implicit operator JSONValue(JSONArray value) { return new JSONValue(value); }

    internal JToken ToToken()
    {
        switch (Type)
        {
            case JSONValueType.String: return new JValue(Str);
            case JSONValueType.Number: return new JValue(Number);
            case JSONValueType.Boolean: return new JValue(Boolean);
            case JSONValueType.Object: return Obj.ToToken();
            case JSONValueType.Array: return Array.ToToken();
            default: return JValue.CreateNull();
        }
    }

    internal static JSONValue FromToken(JToken token)
    {
        switch (token.Type)
        {
            case JTokenType.Object: return new JSONValue(JSONObject.FromToken((JObject)token));
            case JTokenType.Array: return new JSONValue(JSONArray.FromToken((JArray)token));
            case JTokenType.Integer:
            case JTokenType.Float: return new JSONValue(Convert.ToDouble(((JValue)token).Value, CultureInfo.InvariantCulture));
            case JTokenType.Boolean: return new JSONValue((bool)token);
            case JTokenType.Null:
            case JTokenType.Undefined: return new JSONValue(JSONValueType.Null);
            default: return new JSONValue((string)token);
        }
    }

    // The value as JSON text.
    public override string ToString() { return ToToken().ToString(Formatting.None); }
}

public class JSONArray : IEnumerable<JSONValue>
{
    readonly List<JSONValue> values = new List<JSONValue>();

    public JSONValue this[int index] { get { return values[index]; } }
    public int Length { get { return values.Count; } }

    public void Add(JSONValue value) { values.Add(value); }
    public void Remove(int index) { if (index >= 0 && index < values.Count) values.RemoveAt(index); }

    internal JArray ToToken()
    {
        var array = new JArray();
        foreach (var value in values) array.Add(value.ToToken());
        return array;
    }

    internal static JSONArray FromToken(JArray token)
    {
        var array = new JSONArray();
        foreach (var item in token) array.Add(JSONValue.FromToken(item));
        return array;
    }

    public IEnumerator<JSONValue> GetEnumerator() { return values.GetEnumerator(); }
    IEnumerator IEnumerable.GetEnumerator() { return values.GetEnumerator(); }
    public override string ToString() { return ToToken().ToString(Formatting.None); }
}

public class JSONObject
{
    readonly Dictionary<string, JSONValue> values = new Dictionary<string, JSONValue>();

    // A missing key gives null.
    public JSONValue this[string key]
    {
        get { JSONValue value; return values.TryGetValue(key, out value) ? value : null; }
    }

    public int Length { get { return values.Count; } }

    public void Add(string key, JSONValue value) { values[key] = value; }
    public bool ContainsKey(string key) { return values.ContainsKey(key); }

    // True when the key holds an array, which it gives.
    public bool TryGetValue(string key, out JSONArray array)
    {
        var value = this[key];
        array = value != null ? value.Array : null;
        return array != null;
    }

    public string GetString(string key) { var value = this[key]; return value == null ? string.Empty : value.Str; }
    public double GetNumber(string key) { var value = this[key]; return value == null ? double.NaN : value.Number; }
    public JSONObject GetObject(string key) { var value = this[key]; return value == null ? null : value.Obj; }
    public bool GetBoolean(string key) { var value = this[key]; return value != null && value.Boolean; }
    public JSONArray GetArray(string key) { var value = this[key]; return value == null ? null : value.Array; }

    // Reads JSON text holding an object; anything else gives null.
    public static JSONObject Parse(string text)
    {
        if (string.IsNullOrEmpty(text)) return null;
        try
        {
            using (var reader = new JsonTextReader(new StringReader(text)) { DateParseHandling = DateParseHandling.None })
            {
                var token = JToken.ReadFrom(reader);
                return token.Type == JTokenType.Object ? FromToken((JObject)token) : null;
            }
        }
        catch (JsonException) { return null; }
    }

    internal JObject ToToken()
    {
        var obj = new JObject();
        foreach (var pair in values) obj[pair.Key] = pair.Value == null ? JValue.CreateNull() : pair.Value.ToToken();
        return obj;
    }

    internal static JSONObject FromToken(JObject token)
    {
        var obj = new JSONObject();
        foreach (var property in token.Properties()) obj.values[property.Name] = JSONValue.FromToken(property.Value);
        return obj;
    }

    public override string ToString() { return ToToken().ToString(Formatting.None); }
}
