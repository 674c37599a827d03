// Sets a component's serialized fields, private ones included, as the inspector would in a scene.
using System.Reflection;

namespace Example
{
	public static class InspectorWire
	{
		public static T Set<T>(this T target, string field, object value)
		{
			for (System.Type t = target.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
				if (f != null) { f.SetValue(target, value); return target; }
			}
			throw new System.MissingFieldException(target.GetType().Name, field);
		}
		public static object Get(this object target, string field)
		{
			for (System.Type t = target.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
				if (f != null) return f.GetValue(target);
			}
			throw new System.MissingFieldException(target.GetType().Name, field);
		}
	}
}
