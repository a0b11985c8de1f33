/*
 * Spins the object every frame about its local x, y and z axes at the given degrees per second.
 * The angles are scaled by frame time, so the spin rate does not depend on frame rate.
 */
using System;
using UnityEngine;

[Serializable]
public class Rotate : MonoBehaviour
{
	public float xAnglePerSecond = 0f;

	public float yAnglePerSecond = 15f;

	public float zAnglePerSecond = 0f;

	public void Update()
	{
		float xAngle = Time.deltaTime * this.xAnglePerSecond;
		float yAngle = Time.deltaTime * this.yAnglePerSecond;
		float zAngle = Time.deltaTime * this.zAnglePerSecond;
		this.transform.Rotate(xAngle, yAngle, zAngle);
	}
}
