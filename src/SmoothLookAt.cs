/*
 * Turns the object toward the target each LateUpdate, either easing it with a slerp whose fraction
 * is damping × frame time or snapping it with LookAt.
 */
using System;
using UnityEngine;

[Serializable]
[AddComponentMenu("Camera-Control/Smooth Look At")]
public class SmoothLookAt : MonoBehaviour
{
	public Transform target;

	public float damping = 6f;

	public bool smooth = true;

	public void LateUpdate()
	{
		if ((bool)this.target)
		{
			if (this.smooth)
			{
				Quaternion targetRotation = Quaternion.LookRotation(this.target.position - this.transform.position);
				this.transform.rotation = Quaternion.Slerp(this.transform.rotation, targetRotation, Time.deltaTime * this.damping);
			}
			else
			{
				this.transform.LookAt(this.target);
			}
		}
	}

	public void Start()
	{
		// Freezing rotation on an attached Rigidbody stops physics from rotating it against this
		// script.
		if ((bool)this.rigidbody)
		{
			this.rigidbody.freezeRotation = true;
		}
	}
}
