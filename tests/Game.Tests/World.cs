using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Puts the engine and the game's static state back as they were when the program started.
/// </summary>
static class World
{
	static readonly Dictionary<FieldInfo, object> start = typeof(Global).Assembly.GetTypes()
		.Where(t => !t.Name.Contains("<") && !t.ContainsGenericParameters)
		.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
		.Where(f => !f.IsLiteral && !f.IsInitOnly)
		.ToDictionary(f => f, f => f.GetValue(null));

	public static void Reset()
	{
		PlayerLoop.Reset();
		foreach (var field in start)
		{
			object value = field.Value;
			if (value is UnityScript.Lang.Array)
			{
				value = new UnityScript.Lang.Array();
			}
			else if (value is Hashtable table)
			{
				value = new Hashtable(table);
			}
			field.Key.SetValue(null, value);
		}
	}

	public static void Frames(int count, float deltaTime = 0.02f)
	{
		for (int i = 0; i < count; i++)
		{
			PlayerLoop.Step(deltaTime);
		}
	}
}
