/*
 * Adapts a parameterless WindowCallable into a UnityEngine.GUI.WindowFunction: Adapt wraps it in
 * an instance whose Invoke ignores the window id and calls it.
 */
namespace CompilerGenerated
{
	[System.Serializable]
	internal sealed class WindowFunctionAdapter
	{
		protected WindowCallable callable;

		public WindowFunctionAdapter(WindowCallable from)
		{
			callable = from;
		}

		public void Invoke(int windowId)
		{
			callable.Invoke();
		}

		public static UnityEngine.GUI.WindowFunction Adapt(WindowCallable from)
		{
			return new UnityEngine.GUI.WindowFunction(new WindowFunctionAdapter(from).Invoke);
		}
	}
}
