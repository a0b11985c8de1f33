/*
 * Holds one named section of string key/value pairs in a Hashtable. Add replaces an existing key,
 * and Get falls back to a default when a key is missing.
 */
using System;
using System.Collections;
using UnityEngine;

[System.Serializable]
public class INIFileSection
{
	private string section;
	private Hashtable values;
	public INIFileSection(string sectionName)
	{
		section = sectionName;
		values = new Hashtable();
	}
	
	public void Clear()
	{
		values.Clear();
	}
	
	/// <summary>
	/// Returns the live table, so changes made by the caller alter this section.
	/// </summary>
	public Hashtable Parameters()
	{
		return values;
	}
	
	/// <summary>
	/// Hashtable.Add throws on a duplicate key, so the catch removes the old entry and adds again,
	/// which makes the last value win.
	/// </summary>
	public void Add(string key, string value)
	{
		try
		{
			values.Add(key, value);
		}
		catch (System.Exception)
		{
			
			values.Remove(key);
			values.Add(key, value);
		}
	}
	
	public string Get(string key, string defaultValue) 
	{
		string obtainedValue = null;
		
		try
		{
			// A missing key yields null rather than an exception, so it reaches the default
			// through the null check. The catch covers a null key or a value that is not a string.
			obtainedValue = (string)values[key];
			
			if (obtainedValue==null)
				obtainedValue = defaultValue;
			
			return obtainedValue;
		}
		catch (System.Exception)
		{
			Debug.Log("Key = " + key + " was not found.");
			return defaultValue;
		}
	}
	
}
