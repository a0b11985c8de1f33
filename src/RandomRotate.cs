/*
 * Once at Start, turns the object about its own up, right or forward axis, chosen by rotateAxy, by
 * an angle from RandomInt.Range(0, 359), and then removes this component.
 */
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
		Vector3 axis = default(Vector3);
		// Any other rotateAxy value leaves the axis at zero.
		if (this.rotateAxy == Vector3.up)
		{
			axis = this.transform.up;
		}
		else if (this.rotateAxy == Vector3.right)
		{
			axis = this.transform.right;
		}
		else if (this.rotateAxy == Vector3.forward)
		{
			axis = this.transform.forward;
		}
		this.transform.RotateAround(this.transform.position, axis, RandomInt.Range(0, 359));
		UnityEngine.Object.Destroy(this);
	}
}
