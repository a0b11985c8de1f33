// Stand-in for the UnityScript runtime library (UnityScript.Lang.dll).
using System.Globalization;

namespace UnityScript.Lang
{
	public static class UnityBuiltins
	{
		// Throws on text that is not a whole number, like the real runtime.
		public static int parseInt(string value)
		{
			return int.Parse(value, CultureInfo.InvariantCulture);
		}
	}
}
