// Replacement for FullSerializer (DORTAVIA.FullSerializer): fsData, the JSON tree, written from the scripts' calls.
using System;
using System.Collections.Generic;

namespace DORTAVIA.FullSerializer
{
    public enum fsDataType { Null, Boolean, Double, Int64, String, Array, Object }

    // One JSON value: null, bool, double, Int64, string, list or dictionary.
    public sealed class fsData
    {
        readonly object value;
        public fsDataType Type { get; }

        public fsData() { Type = fsDataType.Null; }
        public fsData(bool b) { Type = fsDataType.Boolean; value = b; }
        public fsData(double d) { Type = fsDataType.Double; value = d; }
        public fsData(long i) { Type = fsDataType.Int64; value = i; }
        public fsData(string s) { Type = s == null ? fsDataType.Null : fsDataType.String; value = s; }
        public fsData(List<fsData> list) { Type = list == null ? fsDataType.Null : fsDataType.Array; value = list; }
        public fsData(Dictionary<string, fsData> dict) { Type = dict == null ? fsDataType.Null : fsDataType.Object; value = dict; }

        public static fsData Null => new fsData();
        public static fsData CreateList() => new fsData(new List<fsData>());
        public static fsData CreateDictionary() => new fsData(new Dictionary<string, fsData>(StringComparer.Ordinal));

        public bool IsNull => Type == fsDataType.Null;
        public bool IsInt64 => Type == fsDataType.Int64;
        public bool IsString => Type == fsDataType.String;
        public bool IsDictionary => Type == fsDataType.Object;

        public bool AsBool => As<bool>(fsDataType.Boolean);
        public double AsDouble => As<double>(fsDataType.Double);
        public long AsInt64 => As<long>(fsDataType.Int64);
        public string AsString => As<string>(fsDataType.String);
        public List<fsData> AsList => As<List<fsData>>(fsDataType.Array);
        public Dictionary<string, fsData> AsDictionary => As<Dictionary<string, fsData>>(fsDataType.Object);

        T As<T>(fsDataType want)
        {
            if (Type != want) throw new InvalidCastException("fsData is " + Type + ", not " + want);
            return (T)value;
        }

        public override string ToString() => fsJsonPrinter.CompressedJson(this);
    }
}
