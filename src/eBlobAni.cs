/*
 * Numbers four animations starting at 1, so a default value of zero matches no member.
 */
using System;

[System.Serializable]
public enum eBlobAni
{
	idle = 1,
	jump = 2,
	run = 3,
	shoot = 4,
}
