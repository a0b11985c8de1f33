// Stand-in for the UnityScript runtime library (UnityScript.Lang.dll).
using System.Collections;
using System.Collections.Generic;

namespace UnityScript.Lang
{
	// UnityScript's dynamic array of objects.
	public class Array : IEnumerable
	{
		private readonly List<object> items = new List<object>();

		public Array()
		{
		}

		// Starts with the given items; an array argument supplies its elements.
		public Array(params object[] items)
		{
			this.items.AddRange(items);
		}

		public int length
		{
			get { return items.Count; }
		}

		public object this[int index]
		{
			get { return items[index]; }
			set { items[index] = value; }
		}

		public void Add(object value)
		{
			items.Add(value);
		}

		// Appends the value and returns the new length.
		public int Push(object value)
		{
			items.Add(value);
			return items.Count;
		}

		public void RemoveAt(int index)
		{
			items.RemoveAt(index);
		}

		public void Clear()
		{
			items.Clear();
		}

		public IEnumerator GetEnumerator()
		{
			return items.GetEnumerator();
		}
	}
}
