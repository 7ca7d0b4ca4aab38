/*
 * Keeps an ordered list of viewables in which similar entries are merged by adding their
 * durations, plus a head index that marks the current one. IndexOf tells Include whether the list
 * is empty, lacks a match or has one. Add builds a new merged set from copies of two sets.
 * ToString turns the set into a compact summary string.
 */
using System.Collections.Generic;
using System.Globalization;
using Torlara.Runtime.Display.Data;

namespace Torlara.Runtime.Display.Data
{
	internal class ViewableSet
	{
		private List<Viewable> viewables;
		/// <summary>
		/// Index of the current viewable; it starts at -1, so GetCurrentViewership must not be
		/// called before the first Include.
		/// </summary>
		private int head;

		internal ViewableSet()
		{
			viewables = new List<Viewable>();
			head = -1;
		}

		internal void Include(Viewable aViewable)
		{
			int index = IndexOf(aViewable);
			switch (index)
			{
				// -2 means the list was empty, so the first entry becomes both the head and the
				// default at index 0.
				case -2:
					viewables.Add(aViewable);
					head = 0;
					break;
				case -1:
					viewables.Add(aViewable);
					head = viewables.Count - 1;
					break;
				// A similar entry already exists, so its duration grows and the head stays where
				// it was.
				default:
					if (index >= 0)
					{
						viewables[index].IncrementDuration(aViewable.Duration);
					}
					break;
			}
		}

		private int IndexOf(Viewable aViewable)
		{
			if (viewables.Count > 0)
			{
				for (int i = 0; i < viewables.Count; i++)
				{
					if (viewables[i].AreSimilar(aViewable))
					{
						return i;
					}
				}
				// -1 means no similar entry in a non-empty list, which is kept apart from -2 so
				// Include can tell the two cases apart.
				return -1;
			}
			return -2;
		}

		internal  void SetAsCurrentViewership(Viewable aViewable)
		{
			if (viewables == null || viewables.Count == 0)
			{
				return;
			}
			int index = IndexOf(aViewable);
			if (index >= 0)
			{
				head = index;
			}
		}

		internal void ChangeToDefaultViewable()
		{
			head = 0;
		}

		internal Viewable GetCurrentViewership()
		{
			return viewables[head];
		}

		internal Viewable[] GetAllViewables()
		{
			return viewables.ToArray();
		}

		internal ViewableSet Add(ViewableSet other)
		{
			ViewableSet sum = new ViewableSet();
			Viewable[] ownViewables = GetAllViewables();
			Viewable[] otherViewables = other.GetAllViewables();
			// The other set goes in first, so its first entry becomes the default at index 0; own
			// entries then merge into matches. Other [A:2] plus own [A:3, B:1] gives [A:5, B:1].
			for (int i = 0; i < otherViewables.Length; i++)
			{
				sum.Include(Copy(otherViewables[i]));
			}
			for (int i = 0; i < ownViewables.Length; i++)
			{
				sum.Include(Copy(ownViewables[i]));
			}
			return sum;			
		}

		/// <summary>
		/// Include increments the durations of stored entries, so the sum is built from new objects
		/// and the input sets keep their own values.
		/// </summary>
		private static Viewable Copy(Viewable aViewable)
		{
			Viewable copy = new Viewable(aViewable.ID, aViewable.Texture);
			copy.IncrementDuration(aViewable.Duration);
			return copy;
		}

		internal string ToString()
		{
			string result = "";
			foreach (Viewable viewable in viewables)
			{
				// The invariant culture keeps the decimal point as '.', which gives entries such
				// as "A>2.5"; the last comma is trimmed below, and an empty set returns "".
				result += viewable.ID + ">" + viewable.Duration.ToString(CultureInfo.InvariantCulture) + ",";
			}
			if (result.Length > 0)
			{
				result = result.Substring(0, result.Length - 1);
			}
			return result;
		}
	}
}
