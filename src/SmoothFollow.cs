/*
 * Each LateUpdate places the object distance behind the target along the target's yaw and height
 * above it, eases yaw and height toward those goals, and then looks at the target. It does nothing
 * without a target.
 */
using System;
using UnityEngine;

[Serializable]
[AddComponentMenu("Camera-Control/Smooth Follow")]
public class SmoothFollow : MonoBehaviour
{
	public Transform target;

	public float distance = 10f;

	public float height = 5f;

	public float heightDamping = 2f;

	public float rotationDamping = 3f;

	public void LateUpdate()
	{
		if (!this.target)
		{
			return;
		}
		float wantedRotationAngle = this.target.eulerAngles.y;
		float wantedHeight = this.target.position.y + this.height;
		float currentRotationAngle = this.transform.eulerAngles.y;
		float currentHeight = this.transform.position.y;
		// Each frame closes rotationDamping × frame time of the remaining gap; at 60 fps with
		// damping 3 that is 5 percent. LerpAngle takes the shorter way around 360.
		currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, this.rotationDamping * Time.deltaTime);
		currentHeight = Mathf.Lerp(currentHeight, wantedHeight, this.heightDamping * Time.deltaTime);
		Quaternion currentRotation = Quaternion.Euler(0f, currentRotationAngle, 0f);
		this.transform.position = this.target.position;
		Vector3 position = this.transform.position;
		this.transform.position = position - currentRotation * (Vector3.forward * this.distance);
		position = this.transform.position;
		// Only height is eased separately; the horizontal position comes straight from the target
		// and the eased yaw.
		position.y = currentHeight;
		this.transform.position = position;
		this.transform.LookAt(this.target);
	}
}
