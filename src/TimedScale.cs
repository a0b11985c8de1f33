/*
 * Grows the object's local scale linearly from its size at Start to scaleMultipl times that size
 * over duration seconds, then destroys the whole GameObject.
 */
using System;
using UnityEngine;

[Serializable]
public class TimedScale : MonoBehaviour
{
	public float scaleMultipl = 5f;

	public float duration = 0.5f;

	private Vector3 startScale;

	private float timeElapsed = 0f;

	public void Start()
	{
		this.startScale.x = this.transform.localScale.x;
		this.startScale.y = this.transform.localScale.y;
		this.startScale.z = this.transform.localScale.z;
	}

	public void Update()
	{
		this.timeElapsed += Time.deltaTime;
		// Example: duration 0.5 with 0.25 s elapsed gives progress 0.5, so a unit scale with
		// multiplier 5 reaches 3. Capping progress at 1 keeps the growth from overshooting.
		float progress = this.timeElapsed / this.duration;
		if (progress > 1f)
		{
			progress = 1f;
		}
		float x = Mathf.Lerp(this.startScale.x, this.startScale.x * this.scaleMultipl, progress);
		Vector3 localScale = this.transform.localScale;
		localScale.x = x;
		this.transform.localScale = localScale;
		float y = Mathf.Lerp(this.startScale.y, this.startScale.y * this.scaleMultipl, progress);
		localScale = this.transform.localScale;
		localScale.y = y;
		this.transform.localScale = localScale;
		float z = Mathf.Lerp(this.startScale.z, this.startScale.z * this.scaleMultipl, progress);
		localScale = this.transform.localScale;
		localScale.z = z;
		this.transform.localScale = localScale;
		// Exact compare holds because progress was set to the literal 1. The whole GameObject is
		// removed.
		if (progress == 1f)
		{
			UnityEngine.Object.Destroy(this.gameObject);
		}
	}
}
