/*
 * Runs once when the scene loads: fills the sine table, resets statistics, applies the global
 * volume and finds the crosshair.
 */
using System;
using UnityEngine;

[Serializable]
public class LevelManager : MonoBehaviour
{
	public LevelManager()
	{
	}

	public void Awake()
	{
		FastSinTable.Init();
		Statistic.ResetStats();
		SoundManager.SetGlobalVolume(Global.volume);
		Global.cursor = GameObject.Find("/_Crosshair").transform;
	}

	public void Main()
	{
	}
}
