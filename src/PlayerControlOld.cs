using System;
using UnityEngine;

[Serializable]
public class PlayerControlOld : MonoBehaviour
{
	public PlayerControlOld() //build-in constructor
	{
	}

	public void Main()
	{
	}
}
