/*
 * Sets the crowd audio volume from how far the ball is from x = 0, and spawns photo flashes in the
 * stands at random intervals. For a short time after the total goal count changes, it plays a goal
 * sound and flashes faster. It reads Global.football and Statistic each frame and keeps its own
 * timers.
 */
using System;
using UnityEngine;

[Serializable]
public class Crowd : MonoBehaviour
{
	public float crowdMinVolume;
	public float crowdMaxVolume;
	public AudioClip goalClip;
	public GameObject photoFlash;
	public float flashesIntervall;
	public float flashesIntervallOnGoal;
	public float flashOnGoalDur;
	private float nextFlashTime;
	private float onGoalFlashTime;
	private float halfFieldWidth;
	private int lastGoalCount;
	private Vector3 spawnPos;


	public Crowd()
	{
		crowdMinVolume = 0.2f;
		crowdMaxVolume = 0.8f;
		flashesIntervall = 1f;
		flashesIntervallOnGoal = 0.1f;
		flashOnGoalDur = 2f;
		nextFlashTime = 0f;
		onGoalFlashTime = 0f;
		halfFieldWidth = 25f;
		lastGoalCount = 0;
	}

	public void Start()
	{
	}

	public void Update()
	{
		if (!Global.football)
			return;
		float ballDistX = Global.football.position.x;
		if (ballDistX < 0f)
		{
			ballDistX *= -1f;
		}
		if (ballDistX < halfFieldWidth)
		{
			// Volume rises linearly from the minimum at x = 0 toward the maximum near
			// halfFieldWidth. Example: x = -12.5 gives 0.5 × 0.6 + 0.2 = 0.5. At 25 or beyond, the
			// minimum is used.
			audio.volume = ballDistX / halfFieldWidth * (crowdMaxVolume - crowdMinVolume) + crowdMinVolume;
		}
		else
		{
			audio.volume = crowdMinVolume;
		}
		// Any change in the combined score starts a burst of flashes lasting flashOnGoalDur
		// seconds. Since lastGoalCount starts at 0, a nonzero score at start also triggers it.
		if (lastGoalCount != Statistic.goalsA + Statistic.goalsB)
		{
			lastGoalCount = Statistic.goalsA + Statistic.goalsB;
			onGoalFlashTime = Time.time + flashOnGoalDur;
			SoundManager.CreateSound(goalClip, 0f, 0.15f, Vector3.zero, true);
		}
		if (Time.time <= nextFlashTime)
			return;

			int flashHeight = RandomInt.Range(2, 5);
			float flashDelay = default(float);
			int stand = RandomInt.Range(1, 3);
			// Higher flashes are placed further from the field, offset by their height: behind it
			// in z for stand 1 and to either side in x otherwise.
			spawnPos.y = flashHeight;
			if (stand == 1)
			{
				spawnPos.x = RandomInt.Range(-25f, 25f);
				spawnPos.z = 22f + flashHeight;
			}
			else if (stand == 2)
			{
				spawnPos.x = -31f - flashHeight;
				spawnPos.z = RandomInt.Range(-20f, 20f);
			}
			else
			{
				spawnPos.x = 31f + flashHeight;
				spawnPos.z = RandomInt.Range(-20f, 20f);
			}
			// The delay is random between half and one and a half times the interval: 0.5–1.5 s
			// normally and 0.05–0.15 s during a goal burst.
			if (Time.time < onGoalFlashTime)
			{
				flashDelay = RandomInt.Range(flashesIntervallOnGoal * 0.5f, flashesIntervallOnGoal * 1.5f);
			}
			else
			{
				flashDelay = RandomInt.Range(flashesIntervall * 0.5f, flashesIntervall * 1.5f);
			}
			Instantiate(photoFlash, spawnPos, Quaternion.identity);
			nextFlashTime = Time.time + flashDelay;

	}

	public void Main()
	{
	}
}
