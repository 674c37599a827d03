// Stand-in for the Unity engine (UnityEngine): the scene's objects, messages, AddComponent, Instantiate, Destroy and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator root;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal float resumeAt;
		internal bool done;
	}

	// The scene's state; the frame loop is in Host.
	internal static class World
	{
		internal const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
		internal static readonly List<Coroutine> routines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal class Invocation { public MonoBehaviour owner; public string method; public float at; }

		internal static IEnumerable<MonoBehaviour> Behaviours() { return objects.ToList().Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>().ToList()); }
		internal static IEnumerable<Object> Find(Type type)
		{
			if (type == typeof(GameObject)) return objects.Where(o => o.activeInHierarchy).ToList();
			return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToList();
		}
		internal static Object[] TypedArray(Type type, IEnumerable<Object> items)
		{
			List<Object> list = items.ToList();
			Array a = Array.CreateInstance(type, list.Count);
			for (int i = 0; i < list.Count; i++) a.SetValue(list[i], i);
			return (Object[])a;
		}
		internal static void Walk(GameObject go, Action<GameObject> action)
		{
			action(go);
			foreach (Transform c in go.transform.children.ToList()) Walk(c.gameObject, action);
		}

		// Messages: a method by name, public or not, with no parameter or one.
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static MethodInfo Method(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethods(Members | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
			return methods[(type, name)] = m;
		}
		internal static void Call(MonoBehaviour mb, string name, object arg)
		{
			MethodInfo m = Method(mb.GetType(), name);
			if (m == null) return;
			try { m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
		}
		internal static void Message(MonoBehaviour mb, string name) { Call(mb, name, null); }

		internal static Component AddComponent(GameObject go, Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (type.IsInstanceOfType(go.transform)) return go.transform;
				return ReplaceTransform(go, (Transform)Activator.CreateInstance(type, true));
			}
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (t != null && go.GetComponent(t) == null) AddComponent(go, t);
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = go;
			go.components.Add(c);
			if (c is MonoBehaviour mb)
			{
				FillSerialized(mb, 0);
				if (go.activeInHierarchy) Wake(mb);
			}
			return c;
		}
		static Transform ReplaceTransform(GameObject go, Transform t)
		{
			Transform old = go.transform;
			t.gameObject = go;
			t.localPosition = old.localPosition; t.localRotation = old.localRotation; t.localScale = old.localScale;
			t.parentTransform = old.parentTransform;
			if (old.parentTransform != null) old.parentTransform.children[old.parentTransform.children.IndexOf(old)] = t;
			foreach (Transform c in old.children) { c.parentTransform = t; t.children.Add(c); }
			go.components[go.components.IndexOf(old)] = t;
			go.transform = t;
			old.destroyed = true;
			return t;
		}
		static void Wake(MonoBehaviour mb)
		{
			if (!mb.awoken) { mb.awoken = true; Message(mb, "Awake"); }
			if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Message(mb, "OnEnable");
		}

		// Unity's serializer gives null serialized strings, arrays, lists and [Serializable] classes an empty value.
		internal static bool IsSerialized(FieldInfo f)
		{
			return !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));
		}
		static void FillSerialized(object obj, int depth)
		{
			if (depth > 6) return;
			for (Type t = obj.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Members | BindingFlags.DeclaredOnly).Where(IsSerialized))
				{
					if (f.GetValue(obj) != null) continue;
					Type ft = f.FieldType;
					object v = null;
					if (ft == typeof(string)) v = "";
					else if (ft.IsArray && ft.GetArrayRank() == 1) v = Array.CreateInstance(ft.GetElementType(), 0);
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
					else if (IsSerializableClass(ft)) { v = Activator.CreateInstance(ft, true); FillSerialized(v, depth + 1); }
					if (v != null) f.SetValue(obj, v);
				}
		}
		static bool IsSerializableClass(Type t)
		{
			return t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false)
				&& !t.IsGenericTypeDefinition && t.GetConstructor(Members, null, Type.EmptyTypes, null) != null;
		}

		internal static void ActivationChanged(GameObject go, bool nowActive)
		{
			var list = new List<GameObject>();
			Walk(go, o => { if (o.active || o == go) list.Add(o); }); // the object itself too, whose flag just changed
			foreach (GameObject o in list)
				foreach (MonoBehaviour mb in o.components.OfType<MonoBehaviour>().ToList())
				{
					if (nowActive) Wake(mb);
					else
					{
						routines.ForEach(r => { if (r.owner == mb) r.done = true; });
						if (mb.enabled && mb.awoken) Message(mb, "OnDisable");
					}
				}
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			if (obj is GameObject go)
			{
				foreach (Transform c in go.transform.children.ToList()) DestroyNow(c.gameObject);
				foreach (Component c in go.components.ToList()) DestroyComponent(c);
				go.transform.parentTransform?.children.Remove(go.transform);
				objects.Remove(go);
				go.destroyed = true;
			}
			else if (obj is Transform t) DestroyNow(t.gameObject);
			else if (obj is Component c) { DestroyComponent(c); c.gameObject.components.Remove(c); }
			else obj.destroyed = true;
		}
		static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				if (mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy) Message(mb, "OnDisable");
				if (mb.awoken) Message(mb, "OnDestroy");
				routines.ForEach(r => { if (r.owner == mb) r.done = true; });
				invokes.RemoveAll(i => i.owner == mb);
			}
			c.destroyed = true;
		}

		// Instantiate: the object tree is copied with its components' serialized fields, references inside the tree pointing at the copies.
		internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation, bool worldPositionStays)
		{
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null) return CloneAsset(original);
			var map = new Dictionary<object, object>();
			GameObject copy = CopyTree(source, map);
			copy.name = source.name + "(Clone)";
			foreach (var pair in map.ToList())
				if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map, from is MonoBehaviour);
			Transform t = copy.transform;
			if (parent != null) t.SetParent(parent, worldPositionStays || position.HasValue);
			if (position.HasValue) { t.position = position.Value; t.rotation = rotation.Value; }
			var woken = new List<GameObject>();
			Walk(copy, o => woken.Add(o));
			foreach (GameObject o in woken)
				if (o.activeInHierarchy) foreach (MonoBehaviour mb in o.components.OfType<MonoBehaviour>().ToList()) Wake(mb);
			return original is GameObject ? copy : (Object)map[original];
		}
		static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
		{
			var go = new GameObject(source.name) { active = source.active, tag = source.tag, layer = source.layer };
			map[source] = go;
			if (!(source.transform.GetType() == typeof(Transform))) ReplaceTransform(go, (Transform)Activator.CreateInstance(source.transform.GetType(), true));
			map[source.transform] = go.transform;
			CopyFields(source.transform, go.transform, map, false);
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components.Where(c => !(c is Transform) && !c.destroyed))
			{
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.gameObject = go;
				go.components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in source.transform.children)
			{
				GameObject cc = CopyTree(child.gameObject, map);
				cc.transform.parentTransform = go.transform;
				go.transform.children.Add(cc.transform);
			}
			return go;
		}
		static void CopyFields(object from, object to, Dictionary<object, object> map, bool serializedOnly)
		{
			for (Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
			{
				if (t == typeof(Object) || t == typeof(Component) || t == typeof(MonoBehaviour) || t == typeof(Transform)) continue;
				foreach (FieldInfo f in t.GetFields(Members | BindingFlags.DeclaredOnly))
					if (!f.IsStatic && !f.IsInitOnly && (t == typeof(Behaviour) || !serializedOnly || IsSerialized(f))) f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
			}
		}
		static object CopyValue(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null || depth > 6) return v;
			if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
			if (v is Array a)
			{
				Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return n;
			}
			Type t = v.GetType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var l = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) l.Add(CopyValue(e, map, depth + 1));
				return l;
			}
			if (t.IsClass && t != typeof(string) && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t))
			{
				object n = Activator.CreateInstance(t, true);
				foreach (FieldInfo f in t.GetFields(Members)) if (!f.IsStatic) f.SetValue(n, CopyValue(f.GetValue(v), map, depth + 1));
				return n;
			}
			return v;
		}
		static Object CloneAsset(Object original)
		{
			var n = (Object)Activator.CreateInstance(original.GetType(), true);
			// Every non-static, non-readonly field of the asset is copied here, private and
			// unserialized ones included, while Unity's Instantiate copies only serialized data
			// and leaves other fields at their defaults.
			CopyFields(original, n, new Dictionary<object, object>(), false);
			n.name = original.name + "(Clone)";
			return n;
		}

		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine { owner = owner, root = routine };
			c.stack.Push(routine);
			routines.Add(c);
			Advance(c);
			return c;
		}
		// Runs a coroutine up to its next yield and records what it waits for.
		internal static void Advance(Coroutine c)
		{
			while (!c.done)
			{
				IEnumerator top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); c.done = true; return; }
				if (!more)
				{
					c.stack.Pop();
					if (c.stack.Count == 0) c.done = true;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
				// Only WaitForSeconds sets a real resume time; null, a yielded Coroutine or any
				// other value leaves resumeAt at 0. Unity instead makes a coroutine that yields
				// another Coroutine wait until that one has finished.
				c.resumeAt = y is WaitForSeconds w ? Time.time + w.seconds : 0f;
				return;
			}
		}
	}
}
