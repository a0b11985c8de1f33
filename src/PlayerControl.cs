using System;
using UnityEngine;

[Serializable]
public class PlayerControl : MonoBehaviour
{
	public PlayerControl() //build-in constructor
	{
	}

	public void Main()
	{
	}
}
