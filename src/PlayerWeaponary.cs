/*
 * No fields or behaviour; the constructor and Main are empty.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerWeaponary : MonoBehaviour
{
	public PlayerWeaponary()
	{
	}

	public void Main()
	{
	}
}
