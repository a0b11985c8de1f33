// Stand-in for the Boo runtime library (Boo.Lang.dll) used by UnityScript code.
using System.Collections;
using System.Collections.Generic;

namespace Boo.Lang
{
	// Base class of the compiler-generated generator (coroutine) types.
	public abstract class GenericGenerator<T> : IEnumerable<T>, IEnumerable
	{
		public abstract IEnumerator<T> GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
