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

	/// <summary>
	/// Eases yaw and height towards the target each frame. A damping of 3 at 0.02 s closes 6% of
	/// the remaining gap.
	/// </summary>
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
		float y = currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, this.rotationDamping * Time.deltaTime);
		float t = currentHeight = Mathf.Lerp(currentHeight, wantedHeight, this.heightDamping * Time.deltaTime);
		Quaternion currentRotation = Quaternion.Euler(0f, y, 0f);
		// Order matters. Start at the target, pull back distance along the eased yaw, then replace
		// the height with the damped one.
		this.transform.position = this.target.position;
		Vector3 position = this.transform.position;
		Quaternion quaternion = currentRotation;
		Vector3 vector = Vector3.forward * this.distance;
		this.transform.position = position - quaternion * vector;
		float num = currentHeight;
		Vector3 vector2 = this.transform.position;
		Vector3 vector4;
		Vector3 vector3 = vector4 = vector2;
		float num2 = num;
		float num3 = vector3.y = num2;
		Vector3 vector5;
		Vector3 vector6 = vector5 = vector3;
		this.transform.position = vector5;
		// Aims only after the final position is set.
		this.transform.LookAt(this.target);
	}
}
