using System;
using UnityEngine;

[Serializable]
public class TimedScale : MonoBehaviour
{
	public float scaleMultipl = 5f;

	public float duration = 0.5f;

	private Vector3 startScale;

	private float timeElapsed = 0f;

	/// <summary>
	/// Captured once. Every frame lerps from this value, not from the current scale.
	/// </summary>
	public void Start()
	{
		this.startScale.x = this.transform.localScale.x;
		this.startScale.y = this.transform.localScale.y;
		this.startScale.z = this.transform.localScale.z;
	}

	public void Update()
	{
		this.timeElapsed += Time.deltaTime;
		// Progress fraction clamped to 1. With duration 0.5, after 0.25 s it is 0.5, and the scale
		// is Lerp(s, 5s, 0.5) = 3s.
		float num = this.timeElapsed / this.duration;
		if (num > 1f)
		{
			num = 1f;
		}
		float x = Mathf.Lerp(this.startScale.x, this.startScale.x * this.scaleMultipl, num);
		Vector3 localScale = this.transform.localScale;
		float num2 = localScale.x = x;
		Vector3 vector;
		Vector3 vector2 = vector = localScale;
		this.transform.localScale = vector;
		float y = Mathf.Lerp(this.startScale.y, this.startScale.y * this.scaleMultipl, num);
		localScale = this.transform.localScale;
		float num3 = localScale.y = y;
		Vector3 vector3;
		Vector3 vector4 = vector3 = localScale;
		this.transform.localScale = vector3;
		float z = Mathf.Lerp(this.startScale.z, this.startScale.z * this.scaleMultipl, num);
		localScale = this.transform.localScale;
		float num4 = localScale.z = z;
		Vector3 vector5;
		Vector3 vector6 = vector5 = localScale;
		this.transform.localScale = vector5;
		// Exact compare holds because num was set to the literal 1. The whole GameObject is
		// removed.
		if (num == 1f)
		{
			UnityEngine.Object.Destroy(this.gameObject);
		}
	}
}
