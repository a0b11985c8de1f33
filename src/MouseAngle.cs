/*
 * Each frame rotates the object to point from the screen centre toward the mouse, with screen x
 * and y mapped onto world x and z. The centre is recomputed when the current resolution changes.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class MouseAngle : MonoBehaviour
{
	private Vector3 screenMiddle;

	private Vector3 mousePos;

	private Resolution res;

	public void Start()
	{
		this.res = Screen.currentResolution;
		// Screen y goes into z, so the resulting direction lies in the horizontal plane.
		this.screenMiddle = new Vector3(Screen.width * 0.5f, 0f, Screen.height * 0.5f);
	}

	public void Update()
	{
		if (!RuntimeServices.EqualityOperator(this.res, Screen.currentResolution))
		{
			this.res = Screen.currentResolution;
			this.screenMiddle = new Vector3(Screen.width * 0.5f, 0f, Screen.height * 0.5f);
		}
		this.mousePos = new Vector3(Input.mousePosition.x, 0f, Input.mousePosition.y);
		Vector3 fromMiddle = this.mousePos - this.screenMiddle;
		Debug.Log(this.transform.name);
		this.transform.rotation = Quaternion.LookRotation(fromMiddle);
	}
}
