using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Smooths remote blobs between network updates, sets team look and name, and on the server sums
/// run distance to log high average speed.
/// </summary>
[Serializable]
public class BlobNetCode : MonoBehaviour
{
	public GameObject nameDisplayPrefab;
	public Material shadowWithArrowMat;
	public Material blobTeamBMat;
	private Material blobTeamAMat;
	private Material trailTeamAMat;
	public Material trailTeamBMat;
	public GameObject confetti;
	public AudioClip[] jumpSounds;
	private bool jumpFlag;
	private Transform arrow;
	private BlobControl blobControl;
	private BlobAni aniScript;
	private BlobNetworkState[] bufferedState;
	private int networkStatesCount;
	private float extraPolTime;
	private Vector3 extraPolPos;
	private Vector3 lastVelocity;
	private double lastNetUpdateTime;
	private float extraPolMultiplier;
	private float extraPolTurningMultiplier;
	private float maxExpolDur;
	private TrailRenderer trail;
	private Transform nameDisplay;
	private TextMesh nameDisplayText;
	private Transform colliderAsChild;
	private CapsuleCollider colliderAsChildCollider;
	private CharacterController charCon;
	private float runDistance;
	private Vector3 lastFramePos;
	private float runTime;
	private float speedHackCheckIntervall;
	private float nextSpeedHackCeckTime;
	private float maxAvgSpeed;
	private float avoidCollisionPostShotTime;
	private bool isZombieFlag;


	public BlobNetCode() //build-in constructor
	{
		jumpFlag = false;
		// Ring of the 20 most recent received states, newest at index 0.
		bufferedState = new BlobNetworkState[20];
		networkStatesCount = 0;
		extraPolTime = 0f;
		extraPolMultiplier = 1.0f;
		extraPolTurningMultiplier = 0.1f;
		// Extrapolation stops after 0.2 s without a new state, so a lost update leaves the blob
		// standing rather than drifting away.
		maxExpolDur = 0.2f;
		runDistance = 0f;
		runTime = 0f;
		speedHackCheckIntervall = 20f;
		nextSpeedHackCeckTime = 0f;
		// Average speed above 9.5 units per second is only logged, never acted on.
		maxAvgSpeed = 9.5f;
		// Seconds the ball ignores this blob after IgnoreBallCollision.
		avoidCollisionPostShotTime = 0.8f;
	}

	public void Start()
	{
		int i;
		// Fills every slot so LateUpdate can read bufferedState[0] before any state has arrived.
		for (i = 0; i < bufferedState.Length; i++)
		{
			BlobNetworkState[] array = bufferedState;
			array[i] = new BlobNetworkState();
		}
	}

	/// <summary>
	/// Remote copies lose their CharacterController and get a plain capsule of the same size, so
	/// the ball still hits them.
	/// </summary>
	public void OnNetworkInstantiate(NetworkMessageInfo msg)
	{
		blobControl = (BlobControl)GetComponent(typeof(BlobControl));
		aniScript = (BlobAni)GetComponent(typeof(BlobAni));
		charCon = (CharacterController)GetComponent(typeof(CharacterController));
		trail = (TrailRenderer)GetComponentInChildren(typeof(TrailRenderer));
		SkinnedMeshRenderer skinnedMeshRenderer = (SkinnedMeshRenderer)GetComponentInChildren(typeof(SkinnedMeshRenderer));
		blobTeamAMat = skinnedMeshRenderer.material;
		trailTeamAMat = trail.renderer.material;
		arrow = transform.Find("shadowPlane");
		GameObject gameObject = (GameObject)Instantiate(nameDisplayPrefab, transform.position, Quaternion.identity);
		nameDisplayText = (TextMesh)gameObject.GetComponentInChildren(typeof(TextMesh));
		nameDisplay = gameObject.transform;
		nameDisplay.parent = transform;
		// Cleared only by SetTeamNameAndPos; without that RPC within one second the blob is
		// destroyed by KillIfZombie.
		isZombieFlag = true;
		if (networkView.isMine)
		{
			blobControl.enabled = true;
			arrow.renderer.material = shadowWithArrowMat;
			CamFollow component = (CamFollow)((GameObject.Find("_MainCamera").transform.GetComponent("CamFollow") as CamFollow));
			component.target = transform;
		}
		else
		{
			blobControl.enabled = false;
			GameObject gameObject2 = new GameObject();
			gameObject2.name = "collider";
			colliderAsChildCollider = (CapsuleCollider)gameObject2.AddComponent(typeof(CapsuleCollider));
			colliderAsChildCollider.radius = charCon.radius;
			colliderAsChildCollider.height = charCon.height;
			colliderAsChildCollider.center = charCon.center;
			gameObject2.transform.parent = transform;
			colliderAsChild = gameObject2.transform;
			// Radius, height and center are copied before the controller is destroyed.
			Destroy(charCon);
		}
		lastFramePos = transform.position;
		Invoke("KillIfZombie", 1f);
	}

	public void KillIfZombie()
	{
		if (isZombieFlag)
		{
			Debug.Log("killing zombie at " + Time.time);
			Destroy(gameObject);
		}
	}

	[RPC]
	public void NotifyZombieSpawner()
	{
		Debug.Log("You spawned a zombie at " + Time.time);
	}

	/// <summary>
	/// Runs the coroutine that sends this blob's team, name and position to the joining player.
	/// </summary>
	public IEnumerator OnPlayerConnected(NetworkPlayer player)
	{
		return new PlayerConnectedRoutine(player, this).GetEnumerator();
	}

	[RPC]
	public void SetTeamNameAndPos(int team, string strName, Vector3 pos)
	{
		isZombieFlag = false;
		int i;
		cPlayer cPlayer2;
		// Only the server keeps the player list's transform in step with this blob.
		if (Network.isServer)
		{
			i = 0;
			while (i < Global.playersArray.length)
			{
				cPlayer2 = (cPlayer)Global.playersArray[i];
				if (cPlayer2.netPlayer == networkView.owner)
				{
					cPlayer2.transform = transform;
				}
				i++;
			}
		}
		SkinnedMeshRenderer skinnedMeshRenderer = (SkinnedMeshRenderer)GetComponentInChildren(typeof(SkinnedMeshRenderer));
		if (team == 3)
		{
			skinnedMeshRenderer.material = blobTeamBMat;
			trail.renderer.material = trailTeamBMat;
			if (networkView.isMine)
			{
				blobControl.enabled = true;
			}
		}
		else if (team == 2)
		{
			skinnedMeshRenderer.material = blobTeamAMat;
			trail.renderer.material = trailTeamAMat;
			if (networkView.isMine)
			{
				blobControl.enabled = true;
			}
		}
		else
		{
			if (networkView.isMine)
			{
				blobControl.enabled = false;
			}
			Quaternion rotation = transform.rotation;
			rotation.eulerAngles = new Vector3(0f, 180f, 0f);
			transform.rotation = rotation;
		}
		name = strName;
		nameDisplayText.text = strName;
		transform.position = pos;
	}

	public void LateUpdate()
	{
		if (!networkView.isMine)
		{
			double num = Network.time;
			// Remote blobs are drawn Global.interpolation milliseconds in the past, so there are
			// usually two received states around the drawn time.
			double num2 = num - (double)(Global.interpolation * 0.001f);
			if (bufferedState[0].timestamp > num2)
			{
				for (int i = 0; i < networkStatesCount; i++)
				{
					BlobNetworkState[] array = bufferedState;
					// Finds the first state at or before the target time and blends towards the
					// newer one before it. If none is old enough, the oldest state is used.
					if (array[i].timestamp <= num2 || i == networkStatesCount - 1)
					{
						BlobNetworkState blobNetworkState = new BlobNetworkState();
						BlobNetworkState[] array2 = bufferedState;
						blobNetworkState = array2[Mathf.Max(i - 1, 0)];
						BlobNetworkState blobNetworkState2 = default(BlobNetworkState);
						blobNetworkState2 = bufferedState[i];
						double num3 = blobNetworkState.timestamp - blobNetworkState2.timestamp;
						float t = 0f;
						// Avoids dividing by near zero when two states share a timestamp. Example:
						// states at 1.00 and 1.10 with a target of 1.05 give t = 0.5.
						if (num3 > 0.0001f)
						{
							t = (float)((num2 - blobNetworkState2.timestamp) / num3);
						}
						transform.position = Vector3.Lerp(blobNetworkState2.pos, blobNetworkState.pos, t);
						transform.rotation = Quaternion.Slerp(blobNetworkState2.rot, blobNetworkState.rot, t);
						break;
					}
				}
			}
			else
			{
				float num4 = extraPolMultiplier;
				if (extraPolPos != bufferedState[0].pos)
				{
					extraPolTime = 0f;
					extraPolPos = bufferedState[0].pos;
					if (transform.rotation != bufferedState[0].rot)
					{
						transform.rotation = bufferedState[0].rot;
						// When a new state also changes facing, the velocity is scaled by 0.1 so
						// the blob does not overshoot while turning.
						num4 = extraPolTurningMultiplier;
					}
				}
				extraPolTime += Time.deltaTime;
				if (extraPolTime < maxExpolDur)
				{
					transform.position = bufferedState[0].pos + lastVelocity * num4 * (float)(Network.time - lastNetUpdateTime);
				}
			}
			float num5 = 0.1f;
			Vector3 position = arrow.position;
			position.y = num5;
			arrow.position = position;
		}
		Vector3 position2 = transform.position;
		if (colliderAsChild)
		{
			// The collider always follows the extrapolated position, not the interpolated one, so
			// the ball reacts where the owner currently is.
			colliderAsChild.position = bufferedState[0].pos + lastVelocity * (float)(Network.time - lastNetUpdateTime);
		}
		// The sound plays once when the blob rises above 0.5, and is armed again only after it
		// drops below 0.5.
		if (!jumpFlag && position2.y > 0.5f)
		{
			jumpFlag = true;
			int num6 = RandomInt.Range(0, jumpSounds.Length - 1);
			audio.clip = jumpSounds[num6];
			audio.Play();
		}
		else if (jumpFlag && position2.y < 0.5f)
		{
			jumpFlag = false;
		}
		if (Global.displayNames)
		{
			nameDisplay.rotation = Quaternion.identity;
			float num7 = 0.025f;
			Vector3 position3 = nameDisplay.position;
			position3.y = num7;
			nameDisplay.position = position3;
		}
		else
		{
			// Hiding names moves them 1000 units below the field.
			float num8 = 1000f * -1;
			Vector3 position4 = nameDisplay.position;
			position4.y = num8;
			nameDisplay.position = position4;
		}
		if (Network.isServer && lastFramePos != position2)
		{
			float magnitude = (position2 - lastFramePos).magnitude;
			// Moves of 2 units or more in one frame count as teleports and are not added to the
			// average.
			if (magnitude < 2f)
			{
				runDistance += magnitude;
				runTime += Time.deltaTime;
				if (runTime > nextSpeedHackCeckTime)
				{
					float num9 = runDistance / runTime;
					if (num9 > maxAvgSpeed)
					{
						Debug.Log("### HIGH AVG. SPEED ### playername: " + transform.name + " - avgspeed: " + num9);
					}
					nextSpeedHackCeckTime = runTime + speedHackCheckIntervall;
				}
			}
			lastFramePos = position2;
		}
	}

	[RPC]
	public void CreateOnGoalConfetti()
	{
		GameObject gameObject = (GameObject)Instantiate(confetti, transform.position + Vector3.up * (float)2, Quaternion.identity);
		gameObject.transform.parent = transform;
		Destroy(gameObject, 8f);
	}

	/// <summary>
	/// Both collision calls use the same branch, so the same collider is ignored and later
	/// restored.
	/// </summary>
	public void IgnoreBallCollision()
	{
		if (collider)
		{
			Physics.IgnoreCollision(Global.football.collider, collider);
		}
		else
		{
			Physics.IgnoreCollision(Global.football.collider, colliderAsChildCollider);
		}
		Invoke("InvokedBallCollisionReactivation", avoidCollisionPostShotTime);
	}

	public void InvokedBallCollisionReactivation()
	{
		if (collider)
		{
			Physics.IgnoreCollision(Global.football.collider, collider, false);
		}
		else
		{
			Physics.IgnoreCollision(Global.football.collider, colliderAsChildCollider, false);
		}
	}

	public void ResetNextInterpolation()
	{
	}

	/// <summary>
	/// The write order and the read order must match field for field. The arrow yaw is sent only
	/// when the arrow exists on both sides.
	/// </summary>
	public void OnSerializeNetworkView(BitStream stream, NetworkMessageInfo info)
	{
		Quaternion quaternion = default(Quaternion);
		Vector3 vector = default(Vector3);
		int num = default(int);
		float num2 = default(float);
		bool flag = default(bool);
		Vector3 vector2 = default(Vector3);
		if (stream.isWriting)
		{
			quaternion = transform.rotation;
			stream.Serialize(ref quaternion);
			vector = transform.position;
			stream.Serialize(ref vector);
			num = (int)aniScript.curAni;
			stream.Serialize(ref num);
			if ((bool)arrow)
			{
				num2 = arrow.rotation.eulerAngles.y;
				stream.Serialize(ref num2);
			}
			flag = trail.enabled;
			stream.Serialize(ref flag);
			if ((bool)charCon)
			{
				vector2 = charCon.velocity;
			}
			// Velocity is always sent, and stays zero when there is no CharacterController.
			stream.Serialize(ref vector2);
		}
		else
		{
			stream.Serialize(ref quaternion);
			stream.Serialize(ref vector);
			// Shifts older states toward the end so the newest sits at index 0. The oldest one is
			// dropped.
			for (int num3 = bufferedState.Length - 1; num3 >= 1; num3--)
			{
				BlobNetworkState[] array = bufferedState;
				BlobNetworkState[] array2 = bufferedState;
				array[num3] = array2[num3 - 1];
			}
			BlobNetworkState blobNetworkState = new BlobNetworkState();
			blobNetworkState.timestamp = info.timestamp;
			blobNetworkState.pos = vector;
			blobNetworkState.rot = quaternion;
			bufferedState[0] = blobNetworkState;
			// Counts up to 20, then stays at the buffer length.
			networkStatesCount = Mathf.Min(networkStatesCount + 1, bufferedState.Length);
			for (int num4 = 0; num4 < networkStatesCount - 1; num4++)
			{
				BlobNetworkState[] array3 = bufferedState;
				double num5 = array3[num4].timestamp;
				BlobNetworkState[] array4 = bufferedState;
				if (num5 < array4[num4 + 1].timestamp)
				{
					Debug.Log("State inconsistent");
				}
			}
			stream.Serialize(ref num);
			aniScript.curAni = (eBlobAni)num;
			if ((bool)arrow)
			{
				stream.Serialize(ref num2);
				float y = num2;
				Quaternion rotation = arrow.rotation;
				Vector3 eulerAngles = rotation.eulerAngles;
				eulerAngles.y = y;
				rotation.eulerAngles = eulerAngles;
				arrow.rotation = rotation;
			}
			stream.Serialize(ref flag);
			trail.enabled = flag;
			stream.Serialize(ref vector2);
			lastVelocity = vector2;
			// Uses local receive time, not the sender timestamp, as the start of extrapolation.
			lastNetUpdateTime = Network.time;
		}
	}

	public void Main()
	{
	}

	[Serializable]
	internal sealed class PlayerConnectedRoutine : Boo.Lang.GenericGenerator<bool>
	{
		internal NetworkPlayer player;
		internal BlobNetCode blobNetCode;

		public PlayerConnectedRoutine(NetworkPlayer p, BlobNetCode c)
		{
			player = p;
			blobNetCode = c;
		}

		public override IEnumerator<bool> GetEnumerator()
		{
			return new Enumerator(player, blobNetCode);
		}

		[Serializable]
		internal sealed class Enumerator : Boo.Lang.GenericGeneratorEnumerator<bool>, IEnumerator
		{
			internal int index;
			internal cPlayer currentPlayer;
			internal NetworkPlayer player;
			internal BlobNetCode blobNetCode;
			protected bool finalValue;

			public Enumerator(NetworkPlayer p, BlobNetCode c)
			{
				player = p;
				blobNetCode = c;
			}

			public override bool MoveNext()
			{
				bool flag = default(bool);
				switch (_state)
				{
					default:
						// Waits until Global.initPlayersDone is true, then sends each matching
						// player's data to the joining player.
						flag = Yield(2, Global.initPlayersDone);
						break;
					case 2:
						index = default(int);
						currentPlayer = null;
						for (index = 0; index < Global.playersArray.length; index++)
						{
							currentPlayer = (cPlayer)Global.playersArray[index];
							if (!(currentPlayer.netPlayer == blobNetCode.networkView.owner))
							{
								continue;
							}
							currentPlayer.transform = blobNetCode.transform;
							blobNetCode.networkView.RPC("SetTeamNameAndPos", player, Convert.ToInt32(currentPlayer.team), currentPlayer.name, blobNetCode.transform.position);
						}
						Yield(1, finalValue);
						break;
					case 1:
						break;
				}
				return flag;
			}
		}
	}
}
