/*
 * Has no fields; its constructor and Main both do nothing.
 */
using System;
using UnityEngine;

[Serializable]
public class i : MonoBehaviour
{
	public i()
	{
	}

	public void Main()
	{
	}
}
