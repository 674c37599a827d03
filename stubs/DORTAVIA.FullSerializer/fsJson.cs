// Replacement for FullSerializer (DORTAVIA.FullSerializer): fsJsonParser and fsJsonPrinter (JSON text through Newtonsoft.Json), written from the scripts' calls.
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DORTAVIA.FullSerializer
{
    public static class fsJsonParser
    {
        // Parses JSON text; invalid text throws.
        public static fsData Parse(string input)
        {
            fsData data;
            Parse(input, out data).AssertSuccess();
            return data;
        }

        public static fsResult Parse(string input, out fsData data)
        {
            data = null;
            if (string.IsNullOrWhiteSpace(input)) return fsResult.Fail("No JSON text to parse");
            try
            {
                using (var reader = new JsonTextReader(new StringReader(input)) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Double })
                {
                    var token = JToken.ReadFrom(reader);
                    while (reader.Read())
                        if (reader.TokenType != JsonToken.Comment) return fsResult.Fail("Unexpected text after the JSON value");
                    data = FromToken(token);
                }
                return fsResult.Success;
            }
            catch (JsonException e) { return fsResult.Fail(e.Message); }
        }

        static fsData FromToken(JToken t)
        {
            switch (t.Type)
            {
                case JTokenType.Object:
                    var dict = fsData.CreateDictionary();
                    foreach (var p in (JObject)t) dict.AsDictionary[p.Key] = FromToken(p.Value);
                    return dict;
                case JTokenType.Array:
                    var list = fsData.CreateList();
                    foreach (var item in (JArray)t) list.AsList.Add(FromToken(item));
                    return list;
                case JTokenType.Integer:
                    var v = ((JValue)t).Value;
                    return v is long l ? new fsData(l) : new fsData(Convert.ToDouble(v));
                case JTokenType.Float: return new fsData((double)t);
                case JTokenType.Boolean: return new fsData((bool)t);
                case JTokenType.String: return new fsData((string)t);
                case JTokenType.Null: return new fsData();
                default: throw new JsonReaderException("Unsupported JSON token " + t.Type);
            }
        }
    }

    public static class fsJsonPrinter
    {
        public static string CompressedJson(fsData data) => Print(data, Formatting.None);


        // Infinity and NaN (a stepped curve's tangents) are written as bare symbols, which the parser reads back as numbers.
        static string Print(fsData data, Formatting formatting)
        {
            var text = new StringWriter(System.Globalization.CultureInfo.InvariantCulture);
            using (var writer = new JsonTextWriter(text) { Formatting = formatting, FloatFormatHandling = FloatFormatHandling.Symbol })
                ToToken(data).WriteTo(writer);
            return text.ToString();
        }

        static JToken ToToken(fsData d)
        {
            switch (d.Type)
            {
                case fsDataType.Object:
                    var o = new JObject();
                    foreach (var p in d.AsDictionary) o.Add(p.Key, ToToken(p.Value));
                    return o;
                case fsDataType.Array:
                    var a = new JArray();
                    foreach (var item in d.AsList) a.Add(ToToken(item));
                    return a;
                case fsDataType.Boolean: return new JValue(d.AsBool);
                case fsDataType.Double: return new JValue(d.AsDouble);
                case fsDataType.Int64: return new JValue(d.AsInt64);
                case fsDataType.String: return new JValue(d.AsString);
                default: return JValue.CreateNull();
            }
        }
    }
}
