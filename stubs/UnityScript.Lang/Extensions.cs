// Stand-in for the UnityScript runtime library (UnityScript.Lang.dll).
namespace UnityScript.Lang
{
	// The .length property UnityScript adds to strings and arrays.
	public static class Extensions
	{
		public static int get_length(string s)
		{
			return s.Length;
		}
	}
}
