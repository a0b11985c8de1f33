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
			// After LookAt aims the forward axis at the camera, 90 degrees about X turns the local
			// up axis towards it instead.
			float num = this.transform.eulerAngles.x + 90f;
			Vector3 eulerAngles = this.transform.eulerAngles;
			float num2 = eulerAngles.x = num;
			Vector3 vector;
			Vector3 vector2 = vector = eulerAngles;
			this.transform.eulerAngles = vector;
		}
	}
}
