/*
 * Keeps the object yDelta above the ground found by a downward ray, or lets it fall at fallSpeed
 * when the ray hits nothing. The check runs at most once per syncIntervall seconds.
 */
using System;
using UnityEngine;

[Serializable]
public class Gravity : MonoBehaviour
{
	public float syncIntervall = 0.01f;

	public float fallSpeed = 8.91f;

	public bool debug = false;

	private float rayLen = 100f;

	private Transform body;

	private float nextSync = -1f;

	public float yDelta = 1.1f;

	/// <summary>
	/// The ray hits only layers 0 and 10.
	/// </summary>
	private LayerMask lMask = 1 | 1 << 10;

	private float tolerance = 0.02f;

	public void Awake()
	{
		// The ray length equals fallSpeed; the ray starts one unit above the body and is one unit
		// longer to make up for that start.
		this.rayLen = this.fallSpeed;
		this.body = this.transform;
	}

	public void LateUpdate()
	{
		if (!(Time.time <= this.nextSync))
		{
			RaycastHit raycastHit = default(RaycastHit);
			Vector3 position;
			if (Physics.Raycast(this.body.position + Vector3.up, -Vector3.up, out raycastHit, this.rayLen + 1, this.lMask))
			{
				float y = raycastHit.point.y + this.yDelta;
				position = this.body.position;
				position.y = y;
				this.body.position = position;
				if (this.debug)
				{
					Debug.Log(raycastHit.point.y);
					Debug.DrawRay(raycastHit.point, raycastHit.normal * 2f);
				}
			}
			else if (this.syncIntervall > Time.deltaTime)
			{
				float y = this.body.position.y - this.fallSpeed * this.syncIntervall;
				position = this.body.position;
				position.y = y;
				this.body.position = position;
			}
			else
			{
				float y = this.body.position.y - this.fallSpeed * Time.deltaTime;
				position = this.body.position;
				position.y = y;
				this.body.position = position;
			}
			this.nextSync = Time.time + this.syncIntervall;
		}
	}
}
