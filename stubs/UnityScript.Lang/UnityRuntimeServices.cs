// Stand-in for the UnityScript runtime library (UnityScript.Lang.dll): helpers for the
// for-in loops of compiled UnityScript code.
using System;
using System.Collections;

namespace UnityScript.Lang
{
	public static class UnityRuntimeServices
	{
		// Enumerates an object; a list's enumerator lets Update write the loop value back.
		public static IEnumerator GetEnumerator(object obj)
		{
			if (obj == null)
			{
				return System.Array.Empty<object>().GetEnumerator();
			}
			if (obj is IList list && !list.IsReadOnly)
			{
				return new ListUpdateableEnumerator(list);
			}
			if (obj is IEnumerable enumerable)
			{
				return enumerable.GetEnumerator();
			}
			throw new ArgumentException("Cannot iterate over " + obj.GetType() + ".");
		}

		// Writes a changed loop value back into the array; other enumerators are left alone.
		public static void Update(IEnumerator e, object newValue)
		{
			if (e is ListUpdateableEnumerator updateable)
			{
				updateable.Update(newValue);
			}
		}

		private sealed class ListUpdateableEnumerator : IEnumerator
		{
			private readonly IList list;
			private int index = -1;

			public ListUpdateableEnumerator(IList list)
			{
				this.list = list;
			}

			public object Current
			{
				get { return list[index]; }
			}

			public bool MoveNext()
			{
				index++;
				return index < list.Count;
			}

			public void Reset()
			{
				index = -1;
			}

			public void Update(object newValue)
			{
				if (list[index] != newValue)
				{
					list[index] = newValue;
				}
			}
		}
	}
}
