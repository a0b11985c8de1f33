using System;
using UnityEngine;

[Serializable]
public class PlayerWeaponary : MonoBehaviour
{
	public PlayerWeaponary() //build-in constructor
	{
	}

	public void Main()
	{
	}
}
