// Stand-in for the Boo runtime library (Boo.Lang.dll) used by UnityScript code.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Boo.Lang
{
	// Base class of the compiler-generated generator state machines.
	public abstract class GenericGeneratorEnumerator<T> : IEnumerator<T>, IEnumerator
	{
		protected int _state;
		protected T _current;

		public T Current
		{
			get { return _current; }
		}

		object IEnumerator.Current
		{
			get { return _current; }
		}

		public abstract bool MoveNext();

		public void Reset()
		{
			throw new NotSupportedException();
		}

		public virtual void Dispose()
		{
		}

		// Stores the next state and value; the caller returns true to hand out the value.
		protected bool Yield(int state, T value)
		{
			_state = state;
			_current = value;
			return true;
		}
	}
}
