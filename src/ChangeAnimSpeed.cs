/*
 * On start, sets the named animation clip's playback speed to newSpeed, then removes this
 * component.
 */
using UnityEngine;

using System;

[Serializable]

public class ChangeAnimSpeed : MonoBehaviour

{
	public string clipname;
	public float newSpeed;
	public ChangeAnimSpeed()
	{
		this.newSpeed = 2f;
	}

	public void Start()
	{
		this.animation[this.clipname].speed = this.newSpeed;
		Destroy(this);
	}

	public void Main()
	{
	}
}
