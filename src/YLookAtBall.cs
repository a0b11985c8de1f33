/*
 * Each frame turns this object about y towards the ball at up to rotateSpeed degrees per second
 * through Util.YSmoothRotate.
 */
using UnityEngine;

using System;

using Boo.Lang.Runtime;

[Serializable]

public class YLookAtBall : MonoBehaviour

{
	public float rotateSpeed;
	public YLookAtBall()
	{
		this.rotateSpeed = 360f;
	}

	public void Update()
	{
		if (Global.football)
		{
			var dir = Global.football.position - this.transform.position;
			var newRot = Quaternion.LookRotation(dir);
			Util.YSmoothRotate(this.rotateSpeed, this.transform, newRot.eulerAngles.y);
		}
	}

	public void Main()
	{
	}
}
