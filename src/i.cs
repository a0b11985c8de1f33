using System;
using UnityEngine;

[Serializable]
public class i : MonoBehaviour
{
	public i() //build-in constructor
	{
	}

	public void Main()
	{
	}
}
