/*
 * Every LateUpdate keeps this object at followObj's position plus a fixed offset and leaves its
 * rotation unchanged.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class Follow : MonoBehaviour
{
	public Transform followObj;

	public Vector3 offset;

	public void LateUpdate()
	{
		this.transform.position = this.followObj.position + this.offset;
	}
}
