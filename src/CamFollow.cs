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
	/// Negative, so the look point moves towards the ball. Player at x=10 and ball at x=0 gives 10
	/// + 10 * -0.2 = 8.
	/// </summary>
	public float ballPosInfluence = 0.2f * -1;

	public float speed = 1f;

	private Vector3 lastLookAtPos;

	private bool isFootballTooFarAway = false;

	private float ballMaxDist = 200f;

	private Transform backGroundPlane;

	private AudioListener audioListener;

	public void Start()
	{
		// Requires a child named dedServerCamPlane. Find returns null otherwise, and both branches
		// dereference it.
		this.backGroundPlane = this.transform.Find("dedServerCamPlane");
		if (MasterServer.dedicatedServer)
		{
			// On a dedicated server, the far plane sits 0.1 past the near plane, and the plane is
			// moved 0.05 past the near plane, so almost nothing renders.
			float num = this.camera.nearClipPlane + 0.1f;
			this.camera.farClipPlane = num;
			Vector3 position = this.backGroundPlane.position;
			Vector3 vector = this.transform.forward * (this.camera.nearClipPlane + 0.05f);
			this.backGroundPlane.position = position + vector;
		}
		else
		{
			UnityEngine.Object.Destroy(this.backGroundPlane.gameObject);
		}
	}

	private float sensitivityX = 5f;

	private float sensitivityY = 5f;

	private float minimumX = 360f * -1;

	private float maximumX = 360f;

	private float minimumY = 90f * -1;

	private float maximumY = 90f;

	private float rotationX = 0f;

	private float rotationY = 0f;

	public void LateUpdate()
	{
		CamFollow dd = this;
		if (MasterServer.dedicatedServer)
		{
			return;
		}
		float deltaTime = Time.deltaTime;
		Vector3 vector = default(Vector3);
		// Largest step the look point may take this frame. With speed 1 and 0.02 s it is 0.02
		// units. Free flight uses it as units per second.
		float num = this.speed * deltaTime;
		Vector3 vector2;
		if (this.target && Global.myPlayer.team != eTeamID.spectator)
		{
			vector2 = this.target.position;
			if (Global.football)
			{
				// Compared squared to avoid a square root. Beyond 200 units the ball has no
				// influence.
				this.isFootballTooFarAway = (this.target.position - Global.football.position).sqrMagnitude > this.ballMaxDist * this.ballMaxDist;
				if (!this.isFootballTooFarAway)
				{
					float num2 = vector2.x - Global.football.position.x;
					float num3 = vector2.z - Global.football.position.z;
					float num4 = vector2.x + num2 * this.ballPosInfluence;
					vector2.x = num4;
					float num5 = vector2.z + num3 * this.ballPosInfluence;
					vector2.z = num5;
				}
			}
			vector = vector2 - this.lastLookAtPos;
			// Caps the step so the look point trails the target at most speed units per second.
			if (vector.sqrMagnitude > num * num)
			{
				vector2 = this.lastLookAtPos + vector.normalized * num;
			}
			else
			{
				vector2 = this.lastLookAtPos + vector;
			}
			this.lastLookAtPos = vector2;
			this.transform.position = vector2 + Vector3.up * this.height - Vector3.forward * this.distance;
			this.transform.LookAt(vector2 + this.targetOffset);
		}
		else
		{
			// With the menu or chat open, the axes are not read, so the vector stays zero and the
			// camera neither turns nor moves.
			if (!Global.showIngameMenu && !Global.inGameChatActive)
			{
				vector = this.transform.forward * Input.GetAxis("Vertical") + this.transform.right * Input.GetAxis("Horizontal");
				float num6 = this.rotationX + Input.GetAxis("Mouse X") * this.sensitivityX;
				this.rotationX = num6;
				float num7 = this.rotationY + Input.GetAxis("Mouse Y") * this.sensitivityY;
				this.rotationY = num7;
				float num8 = dd.ClampAngle(this.rotationX, this.minimumX, this.maximumX);
				this.rotationX = num8;
				float num9 = dd.ClampAngle(this.rotationY, this.minimumY, this.maximumY);
				this.rotationY = num9;
				Quaternion quaternion = Quaternion.AngleAxis(this.rotationX, Vector3.up);
				Quaternion quaternion2 = Quaternion.AngleAxis(this.rotationY, Vector3.left);
				this.transform.localRotation = quaternion * quaternion2;
			}
			if (vector != Vector3.zero)
			{
				this.transform.position = this.transform.position + vector * num;
				// Free flight is held inside z in [-22, 22], x in [-30, 30] and y in [0.6, 20].
				float num10 = Mathf.Clamp(this.transform.position.z, 22f * -1, 22f);
				Vector3 position = this.transform.position;
				float num11 = num10;
				float num12 = num11;
				Vector3 vector8;
				Vector3 vector7 = vector8 = position;
				float num13 = num12;
				float num14 = vector7.z = num13;
				Vector3 vector9;
				Vector3 vector3 = vector9 = vector7;
				this.transform.position = vector9;
				float num15 = Mathf.Clamp(this.transform.position.x, 30f * -1, 30f);
				Vector3 position2 = this.transform.position;
				float num16 = num15;
				float num17 = num16;
				Vector3 vector13;
				Vector3 vector12 = vector13 = position2;
				float num18 = num17;
				float num19 = vector12.x = num18;
				Vector3 vector14;
				Vector3 vector10 = vector14 = vector12;
				this.transform.position = vector14;
				float num20 = Mathf.Clamp(this.transform.position.y, 0.6f, 20f);
				Vector3 position3 = this.transform.position;
				float num21 = num20;
				float num22 = num21;
				Vector3 vector18;
				Vector3 vector17 = vector18 = position3;
				float num23 = num22;
				float num24 = vector17.y = num23;
				Vector3 vector19;
				Vector3 vector15 = vector19 = vector17;
				this.transform.position = vector19;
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

	/// <summary>
	/// Snaps to the target with no easing. The target must be set.
	/// </summary>
	public void ResetView()
	{
		this.lastLookAtPos = this.target.position;
		this.transform.position = this.lastLookAtPos + Vector3.up * this.height - Vector3.forward * this.distance;
		this.transform.LookAt(this.lastLookAtPos + this.targetOffset);
	}

	/// <summary>
	/// Wraps only once. 370 becomes 10, but 800 becomes 440 and is then clamped to max.
	/// </summary>
	public float ClampAngle(float angle, float min, float max)
	{
		if (angle < 360f * -1)
		{
			float num = angle + 360f;
			angle = num;
		}
		if (angle > 360f)
		{
			float num2 = angle - 360f;
			angle = num2;
		}
		return Mathf.Clamp(angle, min, max);
	}
}
