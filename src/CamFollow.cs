/*
 * Drives a camera with two modes. While a target is set and the local player is not a spectator,
 * it trails the target at a fixed height and distance along world axes, pulled by the football and
 * limited to speed units per second. Otherwise it is a free camera turned by the mouse, moved by
 * the movement axes, and kept inside a box. On a dedicated server, Start squeezes the view down to
 * a background plane and LateUpdate does nothing.
 */
using System;
using UnityEngine;

[Serializable]
public class CamFollow : MonoBehaviour
{
	public Transform target;

	public Vector3 targetOffset;

	public float distance = 4f;

	public float height = 2f;

	/// <summary>
	/// Fraction of the player-to-ball offset added to the look point; a negative value shifts the
	/// point toward the ball.
	/// </summary>
	public float ballPosInfluence = -0.2f;

	public float speed = 1f;

	/// <summary>
	/// Smoothed look point kept between frames; ResetView snaps it to the target so the camera does
	/// not sweep over from an old spot.
	/// </summary>
	private Vector3 lastLookAtPos;

	private bool isFootballTooFarAway = false;

	/// <summary>
	/// The ball affects the view only within this distance; it is compared squared, so no square
	/// root is needed.
	/// </summary>
	private float ballMaxDist = 200f;

	private Transform backGroundPlane;

	private AudioListener audioListener;

	public void Start()
	{
		this.backGroundPlane = this.transform.Find("dedServerCamPlane");
		if (MasterServer.dedicatedServer)
		{
			// The far plane sits just past the near plane, and the background plane is moved to
			// 0.05 past the near plane so that it lies inside this narrow range.
			this.camera.farClipPlane = this.camera.nearClipPlane + 0.1f;
			this.backGroundPlane.position = this.backGroundPlane.position + this.transform.forward * (this.camera.nearClipPlane + 0.05f);
		}
		else
		{
			UnityEngine.Object.Destroy(this.backGroundPlane.gameObject);
		}
	}

	private float sensitivityX = 5f;

	private float sensitivityY = 5f;

	private float minimumX = -360f;

	private float maximumX = 360f;

	private float minimumY = -90f;

	private float maximumY = 90f;

	private float rotationX = 0f;

	private float rotationY = 0f;

	public void LateUpdate()
	{
		if (MasterServer.dedicatedServer)
		{
			return;
		}
		float deltaTime = Time.deltaTime;
		Vector3 move = default(Vector3);
		float maxStep = this.speed * deltaTime;
		Vector3 lookAtPos;
		if (this.target && Global.myPlayer.team != eTeamID.spectator)
		{
			lookAtPos = this.target.position;
			if (Global.football)
			{
				// Only the horizontal x and z are shifted. Example: player at x 10, ball at x 0
				// and influence -0.2 give an offset of 10, so the look x becomes 8.
				this.isFootballTooFarAway = (this.target.position - Global.football.position).sqrMagnitude > this.ballMaxDist * this.ballMaxDist;
				if (!this.isFootballTooFarAway)
				{
					float ballOffsetX = lookAtPos.x - Global.football.position.x;
					float ballOffsetZ = lookAtPos.z - Global.football.position.z;
					lookAtPos.x = lookAtPos.x + ballOffsetX * this.ballPosInfluence;
					lookAtPos.z = lookAtPos.z + ballOffsetZ * this.ballPosInfluence;
				}
			}
			move = lookAtPos - this.lastLookAtPos;
			// Caps each step at maxStep; with speed 1 at 60 fps that is about 0.0167, so the look
			// point travels at most speed units per second.
			if (move.sqrMagnitude > maxStep * maxStep)
			{
				lookAtPos = this.lastLookAtPos + move.normalized * maxStep;
			}
			else
			{
				lookAtPos = this.lastLookAtPos + move;
			}
			this.lastLookAtPos = lookAtPos;
			// The camera sits height above and distance back along world -z, whatever way the
			// target faces.
			this.transform.position = lookAtPos + Vector3.up * this.height - Vector3.forward * this.distance;
			this.transform.LookAt(lookAtPos + this.targetOffset);
		}
		else
		{
			// With the menu or chat open, the axes are not read, so move stays zero and the
			// camera neither turns nor moves.
			if (!Global.showIngameMenu && !Global.inGameChatActive)
			{
				move = this.transform.forward * Input.GetAxis("Vertical") + this.transform.right * Input.GetAxis("Horizontal");
				this.rotationX += Input.GetAxis("Mouse X") * this.sensitivityX;
				this.rotationY += Input.GetAxis("Mouse Y") * this.sensitivityY;
				this.rotationX = this.ClampAngle(this.rotationX, this.minimumX, this.maximumX);
				this.rotationY = this.ClampAngle(this.rotationY, this.minimumY, this.maximumY);
				Quaternion yaw = Quaternion.AngleAxis(this.rotationX, Vector3.up);
				Quaternion pitch = Quaternion.AngleAxis(this.rotationY, Vector3.left);
				this.transform.localRotation = yaw * pitch;
			}
			if (move != Vector3.zero)
			{
				// Free movement is scaled by speed and frame time, then held within x ±30, y 0.6
				// to 20 and z ±22.
				this.transform.position = this.transform.position + move * maxStep;
				Vector3 position = this.transform.position;
				position.z = Mathf.Clamp(position.z, -22f, 22f);
				this.transform.position = position;
				position = this.transform.position;
				position.x = Mathf.Clamp(position.x, -30f, 30f);
				this.transform.position = position;
				position = this.transform.position;
				position.y = Mathf.Clamp(position.y, 0.6f, 20f);
				this.transform.position = position;
			}
		}
	}

	/// <summary>
	/// Receives the blob that ThirdPersonNetworkInit sends to the main camera.
	/// </summary>
	public void SetTarget(Transform newTarget)
	{
		this.target = newTarget;
	}

	public void ResetView()
	{
		this.lastLookAtPos = this.target.position;
		this.transform.position = this.lastLookAtPos + Vector3.up * this.height - Vector3.forward * this.distance;
		this.transform.LookAt(this.lastLookAtPos + this.targetOffset);
	}

	/// <summary>
	/// Wraps the angle once by 360 when it lies beyond ±360, then clamps it; 370 becomes 10 before
	/// the clamp is applied.
	/// </summary>
	public float ClampAngle(float angle, float min, float max)
	{
		if (angle < -360f)
		{
			angle += 360f;
		}
		if (angle > 360f)
		{
			angle -= 360f;
		}
		return Mathf.Clamp(angle, min, max);
	}
}
