/*
 * Has no fields or logic; its constructor and Main are empty.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerAni : MonoBehaviour
{
	public PlayerAni()
	{
	}

	public void Main()
	{
	}
}
