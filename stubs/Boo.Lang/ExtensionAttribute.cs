// Stand-in for the Boo runtime library (Boo.Lang.dll) used by UnityScript code.
using System;

namespace Boo.Lang
{
	// Marks a static method as an extension method in Boo.
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
	public class ExtensionAttribute : Attribute
	{
	}
}
