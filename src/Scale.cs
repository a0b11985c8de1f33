/*
 * On each physics step, sets the chosen local scale axes to the absolute value of a wave from
 * FXShader.Eval, built from base, amplitude, frequency and phase. Axes left unchecked keep their
 * current scale.
 */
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
		// The absolute value keeps the scale non-negative, so a wave dipping below zero does not
		// mirror the object.
		float scale = Mathf.Abs(FXShader.Eval(this.waveFunction, this.@base, this.amplitude, this.frequency, this.phase));
		if (this.xAxis)
		{
			Vector3 localScale = this.transform.localScale;
			localScale.x = scale;
			this.transform.localScale = localScale;
		}
		if (this.yAxis)
		{
			Vector3 localScale = this.transform.localScale;
			localScale.y = scale;
			this.transform.localScale = localScale;
		}
		if (this.zAxis)
		{
			Vector3 localScale = this.transform.localScale;
			localScale.z = scale;
			this.transform.localScale = localScale;
		}
	}
}
