// Inspector work shared by the menu jobs: set serialized fields (private ones too), give each empty UI reference its own object, wire buttons.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
	public static class MenusKit
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		static readonly Type[] uiTypes = { typeof(Text), typeof(Image), typeof(Button), typeof(InputField), typeof(RectTransform), typeof(GameObject), typeof(Transform) };

		// A private constant of a src class (a PlayerPrefs key).
		public static string Key(Type t, string name) { return (string)t.GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null); }

		// Every empty serialized UI reference (Text, Image, Button, InputField, RectTransform, GameObject, Transform) gets a child object named after the field.
		public static T Wire<T>(T c) where T : Component
		{
			for (Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Fields | BindingFlags.DeclaredOnly).Where(f => uiTypes.Contains(f.FieldType) && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && (f.GetValue(c) as UnityEngine.Object) == null))
				{
					var go = new GameObject(f.Name);
					go.transform.SetParent(c.transform, false);
					f.SetValue(c, f.FieldType == typeof(GameObject) ? go : f.FieldType == typeof(Transform) ? go.transform : (object)go.AddComponent(f.FieldType));
				}
			return c;
		}

		// A button in the scene (under `parent`, or a root) whose onClick calls the action; Click presses it by name.
		public static Button Btn(string name, Transform parent, UnityAction action)
		{
			var go = new GameObject(name);
			go.transform.SetParent(parent, false);
			Button b = go.AddComponent<Button>();
			b.onClick.AddListener(action);
			return b;
		}
		public static void Click(string name) { GameObject.Find(name).GetComponent<Button>().onClick.Invoke(); }
	}
}
