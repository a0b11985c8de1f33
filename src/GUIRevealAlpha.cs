/*
 * A component whose Update and Main methods are both empty.
 */
using System;

[System.Serializable]
public class GUIRevealAlpha : UnityEngine.MonoBehaviour
{
	public GUIRevealAlpha()
	{
	}

	public void Update()
	{
	}

	public void Main()
	{
	}
}
