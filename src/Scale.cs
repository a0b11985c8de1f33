using System;
using UnityEngine;

[Serializable]
public class Scale : MonoBehaviour
{
	public WaveForm waveFunction = WaveForm.sinus;

	public float @base = 2f;

	public float amplitude = 1f;

	public float phase = 0f;

	public float frequency = 0.5f;

	public bool xAxis = true;

	public bool yAxis = true;

	public bool zAxis = true;

	public void FixedUpdate()
	{
		// Abs keeps the scale non-negative, so a negative wave value never mirrors the object.
		// Runs at the fixed physics rate.
		float num = Mathf.Abs(FXShader.Eval(this.waveFunction, this.@base, this.amplitude, this.frequency, this.phase));
		// Disabled axes keep whatever scale they already have.
		if (this.xAxis)
		{
			float x = num;
			Vector3 localScale = this.transform.localScale;
			float num2 = localScale.x = x;
			Vector3 vector;
			Vector3 vector2 = vector = localScale;
			this.transform.localScale = vector;
		}
		if (this.yAxis)
		{
			float y = num;
			Vector3 localScale = this.transform.localScale;
			float num2 = localScale.y = y;
			Vector3 vector;
			Vector3 vector2 = vector = localScale;
			this.transform.localScale = vector;
		}
		if (this.zAxis)
		{
			float z = num;
			Vector3 localScale = this.transform.localScale;
			float num2 = localScale.z = z;
			Vector3 vector;
			Vector3 vector2 = vector = localScale;
			this.transform.localScale = vector;
		}
	}
}
