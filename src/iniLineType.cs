using System;

/// <summary>
/// Classifies a line as empty, comment, section or keyValue, with empty at zero.
/// </summary>
[System.Serializable]
public enum iniLineType
{
	empty = 0,
	comment = 1,
	section = 2,
	keyValue = 3,
}
