/*
 * Holds no data; its constructor and Main run no code.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerNetCode : MonoBehaviour
{
	public PlayerNetCode()
	{
	}

	public void Main()
	{
	}
}
