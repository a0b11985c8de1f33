/*
 * Numbers player states, with undefined at zero as the default value.
 */
using System;

[System.Serializable]
public enum ePlayerState
{
	undefined = 0,
	idle = 1,
	run = 2,
	shoot = 3,
	jump = 4,
	freeze = 5,
}
