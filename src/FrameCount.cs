/*
 * Writes the frame rate, 1 over the smoothed frame time rounded to a whole number, into the
 * attached GUIText. The first write comes after three seconds, then one every updateFrequency
 * seconds.
 */
using System;
using UnityEngine;

[Serializable]
public class FrameCount : MonoBehaviour
{
	public float updateFrequency = 1f;

	private GUIText fpsGui;

	private float nextUpdate = 3f;

	public void Start()
	{
		this.fpsGui = (GUIText)this.GetComponent(typeof(GUIText));
	}

	public void Update()
	{
		if (!(Time.time <= this.nextUpdate))
		{
			this.fpsGui.text = Mathf.RoundToInt(1f / Time.smoothDeltaTime).ToString();
			this.nextUpdate = Time.time + this.updateFrequency;
		}
	}
}
