using System;
using UnityEngine;

[Serializable]
public class PlayerAni : MonoBehaviour
{
	public PlayerAni() //build-in constructor
	{
	}

	public void Main()
	{
	}
}
