using System;
using UnityEngine;

[Serializable]
public class PlayerNetCode : MonoBehaviour
{
	public PlayerNetCode() //build-in constructor
	{
	}

	public void Main()
	{
	}
}
