namespace CompilerGenerated
{
	/// <summary>
	/// A callable with no parameters and no result, as the compiler made it for window functions.
	/// </summary>
	public delegate void WindowCallable();
}
