/*
 * Names four sound states: background, combat, chestPuzzle and ballPuzzle.
 */
using System;

[System.Serializable]
public enum SoundState
{
	background,
	combat,
	chestPuzzle,
	ballPuzzle,
}
