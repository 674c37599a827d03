// Replacement for FullSerializer (DORTAVIA.FullSerializer): fsSerializer (reflection over serialized fields) and fsDirectConverter, written from the scripts' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace DORTAVIA.FullSerializer
{
    // Turns objects into fsData and back. Written: public instance fields and [SerializeField] non-public ones
    // (not [NonSerialized]), primitives, strings, enums (by name), DateTime (ISO "o"), arrays, lists, dictionaries,
    // nested classes/structs. When the runtime type differs from the declared one (e.g. an `object` field), the
    // value carries "$type" (full type name), primitives and collections inside {"$type", "$content"}.
    // Every fsDirectConverter subclass found in the loaded assemblies serializes its model type.
    public class fsSerializer
    {
        const string TypeKey = "$type", ContentKey = "$content";
        const int MaxDepth = 100;
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        readonly Dictionary<Type, fsDirectConverter> converters = new Dictionary<Type, fsDirectConverter>();
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
        int depth;

        public fsSerializer()
        {
            var own = typeof(fsDirectConverter).Assembly;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (asm.IsDynamic || (asm != own && !asm.GetReferencedAssemblies().Any(n => n.Name == own.GetName().Name))) continue;
                Type[] types;
                try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (var t in types)
                    if (typeof(fsDirectConverter).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters && t.GetConstructor(Type.EmptyTypes) != null)
                    {
                        var c = (fsDirectConverter)Activator.CreateInstance(t);
                        c.Serializer = this;
                        converters[c.ModelType] = c;
                    }
            }
        }

        public fsResult TrySerialize(Type storageType, object instance, out fsData data)
        {
            try { data = Write(storageType, instance); return fsResult.Success; }
            catch (Exception e) { data = null; return fsResult.Fail("Cannot serialize " + storageType + ": " + e.Message); }
        }

        public fsResult TryDeserialize(fsData data, Type storageType, ref object result)
        {
            try { result = Read(data, storageType); return fsResult.Success; }
            catch (Exception e) { return fsResult.Fail("Cannot deserialize " + storageType + ": " + e.Message); }
        }

        // ---- writing
        fsData Write(Type declared, object value)
        {
            if (value == null) return new fsData();
            try
            {
                // Objects reached more than once are written again each time, and a reference
                // cycle ends in this exception after 100 nested levels. FullSerializer instead
                // tags reference-type objects with "$id" and writes each later meeting as "$ref".
                if (++depth > MaxDepth) throw new InvalidOperationException("nesting too deep (reference cycle?)");
                var type = value.GetType();
                var data = WriteExact(type, value);
                if (type == (Nullable.GetUnderlyingType(declared) ?? declared)) return data;
                var tagged = fsData.CreateDictionary();
                tagged.AsDictionary[TypeKey] = new fsData(type.FullName);
                if (data.IsDictionary && IsPlainObject(type))
                    foreach (var p in data.AsDictionary) tagged.AsDictionary[p.Key] = p.Value;
                else tagged.AsDictionary[ContentKey] = data;
                return tagged;
            }
            finally { depth--; }
        }

        fsData WriteExact(Type type, object value)
        {
            fsDirectConverter conv;
            if (converters.TryGetValue(type, out conv))
            {
                fsData d;
                conv.TrySerialize(value, out d, type).AssertSuccess();
                return d;
            }
            if (value is string s) return new fsData(s);
            if (value is bool b) return new fsData(b);
            if (type.IsEnum) return new fsData(value.ToString());
            if (value is char c) return new fsData(c.ToString());
            if (value is float f) return new fsData(double.Parse(f.ToString("R", Inv), Inv)); // shortest text of the float
            if (value is double || value is decimal) return new fsData(Convert.ToDouble(value, Inv));
            if (value is ulong ul) return new fsData(unchecked((long)ul));
            if (type.IsPrimitive) return new fsData(Convert.ToInt64(value, Inv));
            if (value is DateTime dt) return new fsData(dt.ToString("o", Inv));
            if (value is IDictionary dict)
            {
                var kv = DictTypes(type);
                var pairs = new List<DictionaryEntry>();
                for (var en = dict.GetEnumerator(); en.MoveNext();) pairs.Add(en.Entry);
                if (KeyAsText(kv[0]))
                {
                    var o = fsData.CreateDictionary();
                    foreach (var e in pairs) o.AsDictionary[Convert.ToString(e.Key, Inv)] = Write(kv[1], e.Value);
                    return o;
                }
                var l = fsData.CreateList();
                foreach (var e in pairs)
                {
                    var pair = fsData.CreateDictionary();
                    pair.AsDictionary["Key"] = Write(kv[0], e.Key);
                    pair.AsDictionary["Value"] = Write(kv[1], e.Value);
                    l.AsList.Add(pair);
                }
                return l;
            }
            if (value is IEnumerable items)
            {
                var elem = ElementType(type);
                var l = fsData.CreateList();
                foreach (var item in items) l.AsList.Add(Write(elem, item));
                return l;
            }
            var obj = fsData.CreateDictionary();
            foreach (var fi in Fields(type)) obj.AsDictionary[fi.Name] = Write(fi.FieldType, fi.GetValue(value));
            return obj;
        }

        // ---- reading
        object Read(fsData data, Type type)
        {
            if (data == null || data.IsNull) return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            try
            {
                if (++depth > MaxDepth) throw new InvalidOperationException("nesting too deep");
                type = Nullable.GetUnderlyingType(type) ?? type;
                if (data.IsDictionary && data.AsDictionary.TryGetValue(TypeKey, out var tn) && tn.IsString)
                {
                    var stored = FindType(tn.AsString);
                    if (!type.IsAssignableFrom(stored)) throw new InvalidCastException(stored + " stored where " + type + " is expected");
                    var dict = data.AsDictionary;
                    if (dict.TryGetValue(ContentKey, out var content)) return ReadExact(content, stored);
                    var rest = fsData.CreateDictionary();
                    foreach (var p in dict) if (p.Key != TypeKey) rest.AsDictionary[p.Key] = p.Value;
                    return ReadExact(rest, stored);
                }
                return ReadExact(data, type);
            }
            finally { depth--; }
        }

        object ReadExact(fsData data, Type type)
        {
            fsDirectConverter conv;
            if (converters.TryGetValue(type, out conv))
            {
                var inst = conv.CreateInstance(data, type);
                conv.TryDeserialize(data, ref inst, type).AssertSuccess();
                return inst;
            }
            if (type == typeof(object)) return Natural(data);
            if (type == typeof(string)) return data.AsString;
            if (type == typeof(bool)) return data.AsBool;
            if (type == typeof(char)) return data.AsString[0];
            if (type.IsEnum) return data.IsString ? Enum.Parse(type, data.AsString) : Enum.ToObject(type, data.AsInt64);
            if (type == typeof(ulong)) return unchecked((ulong)data.AsInt64);
            if (type.IsPrimitive || type == typeof(decimal))
                return Convert.ChangeType(data.IsInt64 ? (object)data.AsInt64 : data.AsDouble, type, Inv);
            if (type == typeof(DateTime)) return DateTime.Parse(data.AsString, Inv, DateTimeStyles.RoundtripKind);
            if (typeof(IDictionary).IsAssignableFrom(type))
            {
                var kv = DictTypes(type);
                var dict = (IDictionary)Activator.CreateInstance(type);
                if (data.IsDictionary)
                    foreach (var p in data.AsDictionary) dict[TextToKey(p.Key, kv[0])] = Read(p.Value, kv[1]);
                else
                    foreach (var pair in data.AsList) dict[Read(pair.AsDictionary["Key"], kv[0])] = Read(pair.AsDictionary["Value"], kv[1]);
                return dict;
            }
            if (type.IsArray)
            {
                var list = data.AsList;
                var arr = Array.CreateInstance(type.GetElementType(), list.Count);
                for (int i = 0; i < list.Count; i++) arr.SetValue(Read(list[i], type.GetElementType()), i);
                return arr;
            }
            if (typeof(IEnumerable).IsAssignableFrom(type))
            {
                var elem = ElementType(type);
                var coll = Activator.CreateInstance(type);
                var add = type.GetMethod("Add", new[] { elem }) ?? throw new InvalidOperationException(type + " has no Add");
                foreach (var item in data.AsList) add.Invoke(coll, new[] { Read(item, elem) });
                return coll;
            }
            object obj = type.IsValueType ? Activator.CreateInstance(type)
                : type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
            var fields = data.AsDictionary;
            foreach (var fi in Fields(type))
                if (fields.TryGetValue(fi.Name, out var fd)) fi.SetValue(obj, Read(fd, fi.FieldType)); // keys of renamed fields are ignored
            return obj;
        }

        // JSON read into `object` without type metadata: bool, long, double, string, List<object>, Dictionary<string, object>.
        object Natural(fsData d)
        {
            switch (d.Type)
            {
                case fsDataType.Boolean: return d.AsBool;
                case fsDataType.Int64: return d.AsInt64;
                case fsDataType.Double: return d.AsDouble;
                case fsDataType.String: return d.AsString;
                case fsDataType.Array: return d.AsList.Select(x => Read(x, typeof(object))).ToList();
                case fsDataType.Object: return d.AsDictionary.ToDictionary(p => p.Key, p => Read(p.Value, typeof(object)));
                default: return null;
            }
        }

        // ---- type helpers
        static bool IsPlainObject(Type t) =>
            !t.IsPrimitive && !t.IsEnum && t != typeof(string) && t != typeof(decimal) && t != typeof(DateTime) && !typeof(IEnumerable).IsAssignableFrom(t);

        static bool KeyAsText(Type k) => k == typeof(string) || k.IsEnum || k.IsPrimitive || k == typeof(decimal);

        static object TextToKey(string s, Type k) =>
            k == typeof(string) ? s : k.IsEnum ? Enum.Parse(k, s) : Convert.ChangeType(s, k, Inv);

        static Type[] DictTypes(Type t)
        {
            var gi = t.GetInterfaces().Concat(new[] { t }).FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IDictionary<,>));
            return gi != null ? gi.GetGenericArguments() : new[] { typeof(object), typeof(object) };
        }

        static Type ElementType(Type t)
        {
            if (t.IsArray) return t.GetElementType();
            var gi = t.GetInterfaces().Concat(new[] { t }).FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>));
            return gi != null ? gi.GetGenericArguments()[0] : typeof(object);
        }

        static FieldInfo[] Fields(Type type)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(type, out var cached)) return cached;
                var list = new List<FieldInfo>();
                for (var t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                    foreach (var fi in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if ((fi.IsPublic || fi.IsDefined(typeof(SerializeField), true)) && !fi.IsDefined(typeof(NonSerializedAttribute), false) && list.All(x => x.Name != fi.Name))
                            list.Add(fi);
                return fieldCache[type] = list.ToArray();
            }
        }

        static Type FindType(string name)
        {
            lock (typeCache)
            {
                if (typeCache.TryGetValue(name, out var cached)) return cached;
                var t = Type.GetType(name);
                if (t == null)
                    foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                        if ((t = asm.GetType(name)) != null) break;
                if (t == null) throw new TypeLoadException("Unknown stored type " + name);
                return typeCache[name] = t;
            }
        }
    }

    // Serializes one model type by hand; the fsSerializer finds every subclass and uses it for that type.
    public abstract class fsDirectConverter
    {
        public fsSerializer Serializer { get; internal set; }
        public abstract Type ModelType { get; }

        public virtual object CreateInstance(fsData data, Type storageType) => Activator.CreateInstance(storageType, true);
        public abstract fsResult TrySerialize(object instance, out fsData serialized, Type storageType);
        public abstract fsResult TryDeserialize(fsData data, ref object instance, Type storageType);

        protected fsResult SerializeMember<T>(Dictionary<string, fsData> data, string name, T value)
        {
            fsData d;
            var r = Serializer.TrySerialize(typeof(T), value, out d);
            if (r.Succeeded) data[name] = d;
            return r;
        }

        protected fsResult DeserializeMember<T>(Dictionary<string, fsData> data, string name, out T value)
        {
            value = default(T);
            fsData d;
            if (!data.TryGetValue(name, out d)) return fsResult.Fail("Missing key \"" + name + "\"");
            object o = null;
            var r = Serializer.TryDeserialize(d, typeof(T), ref o);
            if (r.Succeeded) value = (T)o;
            return r;
        }
    }

    public abstract class fsDirectConverter<TModel> : fsDirectConverter
    {
        public override Type ModelType => typeof(TModel);

        public sealed override fsResult TrySerialize(object instance, out fsData serialized, Type storageType)
        {
            var dict = new Dictionary<string, fsData>(StringComparer.Ordinal);
            var r = DoSerialize((TModel)instance, dict);
            serialized = new fsData(dict);
            return r;
        }

        public sealed override fsResult TryDeserialize(fsData data, ref object instance, Type storageType)
        {
            if (!data.IsDictionary) return fsResult.Fail(typeof(TModel) + " expects a JSON object, got " + data.Type);
            var model = (TModel)instance;
            var r = DoDeserialize(data.AsDictionary, ref model);
            instance = model;
            return r;
        }

        protected abstract fsResult DoSerialize(TModel model, Dictionary<string, fsData> serialized);
        protected abstract fsResult DoDeserialize(Dictionary<string, fsData> data, ref TModel model);
    }
}
