/*
 * Spawns copies of the confetti prefab at random points within radius of this object, one every
 * intervall seconds, and destroys the object once duration has passed since Start.
 */
using UnityEngine;
using System;

[Serializable]
public class ConfettiFirework : MonoBehaviour {
	public GameObject confetti;
	public float intervall;
	public float duration;
	public float radius;
	public bool onlyOnJump;
	private float killTime;
	private float nextConfettiTime;

	public ConfettiFirework()
	{
		intervall = 0.5f;
		duration = 5f;
		radius = 1f;
		onlyOnJump = false;
		killTime = -1f;
		// A time of -1 is already passed, so the first Update spawns at once.
		nextConfettiTime = -1f;
	}

	public void Start () {
		killTime = Time.time + duration;															// set kill time
	}

	public void Update () {
		if (Time.time > nextConfettiTime)															// spawn new confetti
		{
			// With onlyOnJump set, the parent must be above height 0.5. While it is lower, the
			// spawn timer is not advanced, so the check repeats every frame.
			if (!onlyOnJump || ((transform.parent.position.y) > 0.5f))
			{
				Vector3 confettiPos = transform.position + (UnityEngine.Random.insideUnitSphere * radius);
				UnityEngine.Object.Instantiate(confetti, confettiPos, Quaternion.identity);
				nextConfettiTime = Time.time + intervall;
			}
		}
		if (Time.time > killTime)																	// kill it after duration 
			UnityEngine.Object.Destroy(gameObject);
	}
	
	public void Main(){}
}
