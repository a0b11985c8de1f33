/*
 * Holds no state; the constructor and Main contain no code.
 */
using System;
using UnityEngine;

[Serializable]
public class j : MonoBehaviour
{
	public j()
	{
	}

	public void Main()
	{
	}
}
