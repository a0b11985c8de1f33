/*
 * Each frame turns the object toward the main camera and then adds 90 degrees of pitch; it does
 * nothing while no main camera exists.
 */
using System;
using UnityEngine;

[Serializable]
public class BillboardPlaneMainCamera : MonoBehaviour
{
	public void Update()
	{
		if ((bool)Camera.main)
		{
			this.transform.LookAt(Camera.main.transform.position);
			Vector3 eulerAngles = this.transform.eulerAngles;
			eulerAngles.x = this.transform.eulerAngles.x + 90f;
			this.transform.eulerAngles = eulerAngles;
		}
	}
}
