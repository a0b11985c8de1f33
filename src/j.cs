using System;
using UnityEngine;

[Serializable]
public class j : MonoBehaviour
{
	public j() //build-in constructor
	{
	}

	public void Main()
	{
	}
}
