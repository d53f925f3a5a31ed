// Stand-in for MiniJSON (Facebook.MiniJSON.Json): JSON text to and from Dictionary<string, object> / List<object>, handed on to Newtonsoft.Json.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Facebook.MiniJSON
{
    public static class Json
    {
        // Objects become Dictionary<string, object>, arrays List<object>, whole numbers long, others double; bad JSON gives null.
        public static object Deserialize(string json)
        {
            if (json == null) return null;
            try
            {
                using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Double })
                    return ToPlain(JToken.ReadFrom(reader));
            }
            catch (JsonException) { return null; }
        }

        public static string Serialize(object obj)
        {
            // Unlike MiniJSON, which writes a value of a type it does not know as the string from
            // its ToString, JsonConvert writes such an object's public members as a JSON object.
            return JsonConvert.SerializeObject(obj);
        }

        static object ToPlain(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    var dictionary = new Dictionary<string, object>();
                    foreach (var property in ((JObject)token).Properties()) dictionary[property.Name] = ToPlain(property.Value);
                    return dictionary;
                case JTokenType.Array:
                    var list = new List<object>();
                    foreach (var item in (JArray)token) list.Add(ToPlain(item));
                    return list;
                case JTokenType.Integer:
                    var value = ((JValue)token).Value;
                    return value is long ? value : (object)(double)token;
                case JTokenType.Float: return (double)token;
                case JTokenType.Boolean: return (bool)token;
                case JTokenType.Null:
                case JTokenType.Undefined: return null;
                default: return (string)token;
            }
        }
    }
}
