/*
 * Synchronises one networked player blob and how it is shown locally. OnNetworkInstantiate sets up
 * the owner's copy and remote copies differently. SetTeamNameAndPos, sent by RPC, applies the team
 * look, name and position, and clears the flag that would otherwise let KillIfZombie destroy the
 * object after one second. OnSerializeNetworkView writes the owner's state; on other peers it
 * pushes each received state into bufferedState, newest first. LateUpdate interpolates or briefly
 * extrapolates remote copies from that buffer, and also drives the jump sound, the name label and
 * a server-side average speed log.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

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
	/// <summary>
	/// Received states with index 0 newest; holds 20 entries, and networkStatesCount counts how
	/// many are filled.
	/// </summary>
	private BlobNetworkState[] bufferedState;
	private int networkStatesCount;
	private float extraPolTime;
	/// <summary>
	/// Newest buffered position last seen by the extrapolation branch; a mismatch means a new
	/// packet has arrived.
	/// </summary>
	private Vector3 extraPolPos;
	private Vector3 lastVelocity;
	/// <summary>
	/// Local Network.time when the last packet was read, not the packet's own timestamp.
	/// </summary>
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
	/// <summary>
	/// runDistance and runTime are summed on the server only, from frames that moved less than 2
	/// units.
	/// </summary>
	private float runDistance;
	private Vector3 lastFramePos;
	private float runTime;
	private float speedHackCheckIntervall;
	private float nextSpeedHackCeckTime;
	private float maxAvgSpeed;
	private float avoidCollisionPostShotTime;
	private bool isZombieFlag;


	public BlobNetCode()
	{
		jumpFlag = false;
		bufferedState = new BlobNetworkState[20];
		networkStatesCount = 0;
		extraPolTime = 0f;
		extraPolMultiplier = 1.0f;
		extraPolTurningMultiplier = 0.1f;
		maxExpolDur = 0.2f;
		runDistance = 0f;
		runTime = 0f;
		speedHackCheckIntervall = 20f;
		nextSpeedHackCeckTime = 0f;
		maxAvgSpeed = 9.5f;
		avoidCollisionPostShotTime = 0.8f;
	}

	/// <summary>
	/// Fills the buffer with empty states so LateUpdate can read index 0 before any packet arrives.
	/// </summary>
	public void Start()
	{
		int i;
		for (i = 0; i < bufferedState.Length; i++)
		{
			bufferedState[i] = new BlobNetworkState();
		}
	}

	/// <summary>
	/// Must run before SetTeamNameAndPos, which uses trail, nameDisplayText and blobControl set
	/// here. Team A materials are captured from the spawned object so that team value 2 can restore
	/// them later.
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
		isZombieFlag = true;
		if (networkView.isMine)
		{
			blobControl.enabled = true;
			arrow.renderer.material = shadowWithArrowMat;
			CamFollow camFollow = GameObject.Find("_MainCamera").transform.GetComponent("CamFollow") as CamFollow;
			camFollow.target = transform;
		}
		else
		{
			// Remote copies lose their CharacterController, and a child capsule of the same size
			// takes over collisions; LateUpdate moves that capsule.
			blobControl.enabled = false;
			GameObject colliderObject = new GameObject();
			colliderObject.name = "collider";
			colliderAsChildCollider = (CapsuleCollider)colliderObject.AddComponent(typeof(CapsuleCollider));
			colliderAsChildCollider.radius = charCon.radius;
			colliderAsChildCollider.height = charCon.height;
			colliderAsChildCollider.center = charCon.center;
			colliderObject.transform.parent = transform;
			colliderAsChild = colliderObject.transform;
			Destroy(charCon);
		}
		lastFramePos = transform.position;
		// Unless SetTeamNameAndPos arrives within one second and clears isZombieFlag, KillIfZombie
		// destroys this instance.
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
	/// Gives late joiners this blob's team, name and position through the routine below.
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
		cPlayer player;
		if (Network.isServer)
		{
			i = 0;
			while (i < Global.playersArray.length)
			{
				player = (cPlayer)Global.playersArray[i];
				if (player.netPlayer == networkView.owner)
				{
					player.transform = transform;
				}
				i++;
			}
		}
		SkinnedMeshRenderer skinnedMeshRenderer = (SkinnedMeshRenderer)GetComponentInChildren(typeof(SkinnedMeshRenderer));
		// Team value 3 uses the B materials and 2 restores the materials captured at spawn. Any
		// other value stops local control and turns the blob to yaw 180.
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
			// Remote copies render a fixed delay behind Network.time; the delay is
			// Global.interpolation scaled by 0.001.
			double renderTime = Network.time - Global.interpolation * 0.001f;
			// If the newest state is later than renderTime, interpolate; otherwise extrapolate.
			if (bufferedState[0].timestamp > renderTime)
			{
				for (int i = 0; i < networkStatesCount; i++)
				{
					// Picks the first state at or before renderTime, or the oldest if none is.
					// Example: renderTime 10.0 with states 10.1 and 9.95 gives i = 1, gap 0.15 and
					// t = 0.33. With one state, newer and older are the same and t stays 0. Lerp
					// and Slerp clamp t, so a renderTime older than every state snaps to the
					// oldest.
					if (bufferedState[i].timestamp <= renderTime || i == networkStatesCount - 1)
					{
						BlobNetworkState newerState = bufferedState[Mathf.Max(i - 1, 0)];
						BlobNetworkState olderState = bufferedState[i];
						double stateGap = newerState.timestamp - olderState.timestamp;
						float t = 0f;
						if (stateGap > 0.0001f)
						{
							t = (float)((renderTime - olderState.timestamp) / stateGap);
						}
						transform.position = Vector3.Lerp(olderState.pos, newerState.pos, t);
						transform.rotation = Quaternion.Slerp(olderState.rot, newerState.rot, t);
						break;
					}
				}
			}
			else
			{
				float velocityMultiplier = extraPolMultiplier;
				// A new packet resets the extrapolation timer. If its rotation differs, that
				// rotation is applied at once and this frame's velocity is scaled by 0.1 instead
				// of 1.
				if (extraPolPos != bufferedState[0].pos)
				{
					extraPolTime = 0f;
					extraPolPos = bufferedState[0].pos;
					if (transform.rotation != bufferedState[0].rot)
					{
						transform.rotation = bufferedState[0].rot;
						velocityMultiplier = extraPolTurningMultiplier;
					}
				}
				extraPolTime += Time.deltaTime;
				// Moves the blob for at most 0.2 s after a changed position is seen, then leaves
				// it where it was. Example: velocity (5,0,0), 0.1 s since the packet and
				// multiplier 1 put it 0.5 units ahead.
				if (extraPolTime < maxExpolDur)
				{
					transform.position = bufferedState[0].pos + lastVelocity * velocityMultiplier * (float)(Network.time - lastNetUpdateTime);
				}
			}
			Vector3 position = arrow.position;
			// Keeps the shadow arrow at a fixed height of 0.1 on remote copies.
			position.y = 0.1f;
			arrow.position = position;
		}
		Vector3 currentPos = transform.position;
		// Only remote copies have colliderAsChild. It follows the received position plus the full
		// velocity times the time since the packet, without the 0.2 s cap or the turning factor.
		if (colliderAsChild)
		{
			colliderAsChild.position = bufferedState[0].pos + lastVelocity * (float)(Network.time - lastNetUpdateTime);
		}
		// Plays one jump sound when the height rises above 0.5, and re-arms only after it falls
		// below 0.5, so each hop sounds once.
		if (!jumpFlag && currentPos.y > 0.5f)
		{
			jumpFlag = true;
			int soundIndex = RandomInt.Range(0, jumpSounds.Length - 1);
			audio.clip = jumpSounds[soundIndex];
			audio.Play();
		}
		else if (jumpFlag && currentPos.y < 0.5f)
		{
			jumpFlag = false;
		}
		if (Global.displayNames)
		{
			// The label is a child, so its rotation is reset to stay unrotated. Hiding moves it to
			// y = -1000 instead of disabling it.
			nameDisplay.rotation = Quaternion.identity;
			Vector3 namePos = nameDisplay.position;
			namePos.y = 0.025f;
			nameDisplay.position = namePos;
		}
		else
		{
			Vector3 namePos = nameDisplay.position;
			namePos.y = -1000f;
			nameDisplay.position = namePos;
		}
		// Server-only check of average speed over frames with movement. Steps of 2 units or more,
		// such as a position reset, are left out of both distance and time, though lastFramePos
		// still updates. The first check runs at once because nextSpeedHackCeckTime starts at 0,
		// then every 20 s of summed run time. Example: 95 units in 10 s gives 9.5, which is not
		// over the limit and logs nothing.
		if (Network.isServer && lastFramePos != currentPos)
		{
			float magnitude = (currentPos - lastFramePos).magnitude;
			if (magnitude < 2f)
			{
				runDistance += magnitude;
				runTime += Time.deltaTime;
				if (runTime > nextSpeedHackCeckTime)
				{
					float avgSpeed = runDistance / runTime;
					if (avgSpeed > maxAvgSpeed)
					{
						Debug.Log("### HIGH AVG. SPEED ### playername: " + transform.name + " - avgspeed: " + avgSpeed);
					}
					nextSpeedHackCeckTime = runTime + speedHackCheckIntervall;
				}
			}
			lastFramePos = currentPos;
		}
	}

	[RPC]
	public void CreateOnGoalConfetti()
	{
		GameObject gameObject = (GameObject)Instantiate(confetti, transform.position + Vector3.up * 2f, Quaternion.identity);
		gameObject.transform.parent = transform;
		Destroy(gameObject, 8f);
	}

	/// <summary>
	/// The local copy collides through its own collider. Remote copies, whose CharacterController
	/// was destroyed, use the child capsule. Contact is restored after avoidCollisionPostShotTime,
	/// 0.8 s.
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
	/// Writer and reader must keep the same field order: rotation, position, animation state, arrow
	/// yaw, trail flag, velocity. The arrow yaw is sent and read only when arrow exists, so both
	/// ends must agree on it. Velocity stays zero when no CharacterController is present.
	/// </summary>
	public void OnSerializeNetworkView(BitStream stream, NetworkMessageInfo info)
	{
		Quaternion rot = default(Quaternion);
		Vector3 pos = default(Vector3);
		int aniState = default(int);
		float arrowYaw = default(float);
		bool trailOn = default(bool);
		Vector3 velocity = default(Vector3);
		if (stream.isWriting)
		{
			rot = transform.rotation;
			stream.Serialize(ref rot);
			pos = transform.position;
			stream.Serialize(ref pos);
			aniState = (int)aniScript.curAni;
			stream.Serialize(ref aniState);
			if (arrow)
			{
				arrowYaw = arrow.rotation.eulerAngles.y;
				stream.Serialize(ref arrowYaw);
			}
			trailOn = trail.enabled;
			stream.Serialize(ref trailOn);
			if (charCon)
			{
				velocity = charCon.velocity;
			}
			stream.Serialize(ref velocity);
		}
		else
		{
			stream.Serialize(ref rot);
			stream.Serialize(ref pos);
			// Shifts every entry one place older, dropping index 19, so index 0 can take the new
			// state; the count is capped at 20.
			for (int i = bufferedState.Length - 1; i >= 1; i--)
			{
				bufferedState[i] = bufferedState[i - 1];
			}
			BlobNetworkState blobNetworkState = new BlobNetworkState();
			blobNetworkState.timestamp = info.timestamp;
			blobNetworkState.pos = pos;
			blobNetworkState.rot = rot;
			bufferedState[0] = blobNetworkState;
			networkStatesCount = Mathf.Min(networkStatesCount + 1, bufferedState.Length);
			// Only logs when a slot holds an earlier timestamp than the older slot after it; the
			// buffer is not reordered.
			for (int i = 0; i < networkStatesCount - 1; i++)
			{
				if (bufferedState[i].timestamp < bufferedState[i + 1].timestamp)
				{
					Debug.Log("State inconsistent");
				}
			}
			stream.Serialize(ref aniState);
			aniScript.curAni = (eBlobAni)aniState;
			if (arrow)
			{
				stream.Serialize(ref arrowYaw);
				Quaternion rotation = arrow.rotation;
				Vector3 eulerAngles = rotation.eulerAngles;
				eulerAngles.y = arrowYaw;
				rotation.eulerAngles = eulerAngles;
				arrow.rotation = rotation;
			}
			stream.Serialize(ref trailOn);
			trail.enabled = trailOn;
			stream.Serialize(ref velocity);
			lastVelocity = velocity;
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
				bool result = default(bool);
				switch (_state)
				{
					default:
						// The first step yields the current value of Global.initPlayersDone and
						// moves to state 2; Unity resumes the routine on the next frame.
						result = Yield(2, Global.initPlayersDone);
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
							// The RPC goes only to the connecting player, not to every peer.
							blobNetCode.networkView.RPC("SetTeamNameAndPos", player, Convert.ToInt32(currentPlayer.team), currentPlayer.name, blobNetCode.transform.position);
						}
						Yield(1, finalValue);
						break;
					case 1:
						break;
				}
				return result;
			}
		}
	}
}
