/*
 * Holds no state; both the constructor and Main do nothing.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerControl : MonoBehaviour
{
	public PlayerControl()
	{
	}

	public void Main()
	{
	}
}
