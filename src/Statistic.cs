/*
 * Keeps match statistics in static fields shared by all scripts. ResetStats zeroes the counters
 * and empties the goal list, which the static constructor creates so Clear has an array to work
 * on.
 */
using UnityEngine;

using System;

using UnityScript.Lang;

[Serializable]

public class Statistic : MonoBehaviour

{
	public static int teamAballContacts;
	public static int teamBballContacts;
	public static int goalsA;
	public static int goalsB;
	public static float ballPosATime;
	public static float ballPosBTime;
	public static UnityScript.Lang.Array goalStats;
	public static void ResetStats()
	{
		Statistic.teamAballContacts = 0;
		Statistic.teamBballContacts = 0;
		Statistic.goalsA = 0;
		Statistic.goalsB = 0;
		Statistic.ballPosATime = 0f;
		Statistic.ballPosBTime = 0f;
		Statistic.goalStats.Clear();
	}

	public void Main()
	{
	}

	static Statistic()
	{
		Statistic.goalStats = new UnityScript.Lang.Array();
	}
}
