// Job `level-items`: scpDemo on its buttons over kLevelControler: level items added, saved, changed, loaded, serialized, deleted.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	public static class LevelItemsJob
	{
		// The demo scene: scpDemo with its value Text and the Start/Save/Change/Read buttons; no items yet in this run.
		public static scpDemo Build()
		{
			// Clearing plkLevel means the first Read runs with no item list in memory, so it
			// cannot see state left by an earlier job.
			kLevelControler.plkLevel = null;
			GameObject go = Host.Inactive("Demo");
			scpDemo demo = go.AddComponent<scpDemo>();
			// The Text is set while the object is still inactive, so when SetActive(true) below
			// runs the component's Awake and OnEnable, guitxValue is already filled.
			Inspector.Set(demo, "guitxValue", new GameObject("Value").AddComponent<Text>());
			go.SetActive(true);
			MenusKit.Btn("Start", null, demo.vStart);
			MenusKit.Btn("Save", null, demo.vSave);
			MenusKit.Btn("Change", null, demo.vChange);
			MenusKit.Btn("Read", null, demo.vRead);
			// One 60 Hz frame lets the component's Start run before any button is clicked.
			Host.Step(1f / 60f);
			return demo;
		}

		/// <summary>
		/// Shown finds the Text by the name "Value" given in Build, so Build must have run first.
		/// </summary>
		public static string Shown() { return GameObject.Find("Value").GetComponent<Text>().text; }

		/// <summary>
		/// Each item is printed as name, "x" and count, category, then its price pairs as key=value
		/// joined by ","; items are separated by "; ". plkLevel must be non-null here.
		/// </summary>
		static string Items() { return string.Join("; ", kLevelControler.plkLevel.Select(i => i.szName + " x" + i.iCount + " " + i.eCategory + " " + string.Join(",", i.dPrices.Select(p => p.Key + "=" + p.Value)))); }

		[Job("level-items")]
		static void Run(Args a)
		{
			Build();
			Console.WriteLine("mistake: Read before anything is saved ->");
			MenusKit.Click("Read");
			Console.WriteLine("items " + kLevelControler.plkLevel.Count + ", text '" + Shown() + "'");

			// The number of Start clicks comes from the "adds" argument, 3 by default; "changes"
			// below defaults to 2.
			int adds = a.Int("adds", 3);
			for (int i = 0; i < adds; i++) MenusKit.Click("Start");
			Console.WriteLine("after " + adds + " Start clicks: text '" + Shown() + "', items " + Items());
			MenusKit.Click("Save");
			Console.WriteLine("stored under " + kLevelControler.SZ_ItemsKey + ": " + SavesHost.Stored(kLevelControler.SZ_ItemsKey));

			int changes = a.Int("changes", 2);
			for (int i = 0; i < changes; i++) MenusKit.Click("Change");
			Console.WriteLine("after " + changes + " Change clicks: text '" + Shown() + "'");
			MenusKit.Click("Read");
			Console.WriteLine("after Read: text '" + Shown() + "', items " + Items());
			kLevelControler.vSerializeItems();

			// After the delete, the stored key is printed again, and the last Read shows what
			// loading gives once nothing is stored.
			kLevelControler.vDeleteItems();
			Console.WriteLine("deleted: " + SavesHost.Stored(kLevelControler.SZ_ItemsKey));
			MenusKit.Click("Read");
			Console.WriteLine("Read after delete: items " + kLevelControler.plkLevel.Count + ", text '" + Shown() + "'");
		}
	}
}
