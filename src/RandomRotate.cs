using System;
using UnityEngine;

[Serializable]
public class RandomRotate : MonoBehaviour
{
	public Vector3 rotateAxy;

	public RandomRotate()
	{
		this.rotateAxy = Vector3.up;
	}

	public void Start()
	{
		Vector3 up = default(Vector3);
		// Compared exactly against world axes and mapped to the local one. Any other value leaves
		// the axis zero.
		if (this.rotateAxy == Vector3.up)
		{
			up = this.transform.up;
		}
		else if (this.rotateAxy == Vector3.right)
		{
			up = this.transform.right;
		}
		else if (this.rotateAxy == Vector3.forward)
		{
			up = this.transform.forward;
		}
		this.transform.RotateAround(this.transform.position, up, RandomInt.Range(0, 359));
		// One-shot. Removes only this component, leaving the rotation in place.
		UnityEngine.Object.Destroy(this);
	}
}
