/*
 * Has no fields, and its constructor and Main are both empty.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerControlOld : MonoBehaviour
{
	public PlayerControlOld()
	{
	}

	public void Main()
	{
	}
}
