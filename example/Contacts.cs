// The physics engine's part, done by the host: a collider's box starting or stopping to overlap other colliders' boxes.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Example
{
	public static class Contacts
	{
		// enter(c) for each active collider of `others` whose box starts to overlap `mover`'s, exit(c) when it stops; `inside` keeps who overlaps now.
		public static void Track(Collider mover, IEnumerable<Collider> others, HashSet<Collider> inside, Action<Collider> enter, Action<Collider> exit = null)
		{
			foreach (Collider c in others)
			{
				bool now = c.gameObject.activeInHierarchy && c.bounds.Intersects(mover.bounds);
				if (now && inside.Add(c)) enter(c);
				else if (!now && inside.Remove(c)) exit?.Invoke(c);
			}
		}
	}
}
