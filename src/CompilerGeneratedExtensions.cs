/// <summary>
/// Extension overloads of BeginInvoke for WindowCallable that start its asynchronous call, passing
/// null for whichever callback and state arguments are left out.
/// </summary>
public sealed class CompilerGeneratedExtensions
{
	private CompilerGeneratedExtensions()
	{
	}

	[Boo.Lang.ExtensionAttribute()]
	public static System.IAsyncResult BeginInvoke(CompilerGenerated.WindowCallable @self, System.AsyncCallback callback)
	{
		return @self.BeginInvoke(callback, null);
	}

	[Boo.Lang.ExtensionAttribute()]
	public static System.IAsyncResult BeginInvoke(CompilerGenerated.WindowCallable @self)
	{
		return @self.BeginInvoke(null, null);
	}
}
