/*
 * Keeps a football in sync over the network and drives its effects. The owning side simulates the
 * ball with physics. Other peers get rotation, position and velocity through
 * OnSerializeNetworkView into a newest-first buffer. LateUpdate plays that buffer back a fixed
 * delay behind network time, or extrapolates from the last velocity. The server also records its
 * own history, which KickBall uses to check that a kicker was near the ball when the kick was
 * sent. OnNetworkInstantiate must run before Update and LateUpdate, because it sets up the
 * particle emitter, trail and shadow they use.
 */
using UnityEngine;
using UnityScript.Lang;
using System;

[Serializable]
public class BallNetworkState {
	public double timestamp;
	public Vector3 pos;
	public Quaternion rot;
}

[Serializable]
public class FootballBehaviour : MonoBehaviour {
	public float soundCreateTolerance;
	public float soundCreateTolerancePost;
	public float trailLength;
	public float postCollisionVelocity;
	public float emitIntervall;
	public AudioClip metallImpactAudioClip;
	public AudioClip[] blubImpactAudioClip;
	public AudioClip[] ballHitClips;
	public float headerDistToBall;
	public float distToBall;
	public GameObject spike;
	/// <summary>
	/// Index 0 is the newest state. networkStatesCount says how many leading slots are filled, up
	/// to 20.
	/// </summary>
	private BallNetworkState[] bufferedState;
	private int networkStatesCount;
    /// <summary>
    /// Seconds since the newest received position changed, and that position, used for
    /// extrapolation.
    /// </summary>
    private float extraPolTime;
    private Vector3 extraPolPos;
	private float saveServerBufferedPosIntervall;
	private double saveServerBufferedPosTime;
	/// <summary>
	/// Beyond this distance from the origin, the trail and shadow are hidden.
	/// </summary>
	private float ballInGameDist;
	private Transform shadowPlane;
	private Vector3 lastVelocity;
	/// <summary>
	/// Last velocity read from the stream. Peers without the server's rigidbody use it for effects
	/// and extrapolation.
	/// </summary>
	private Vector3 clientVelocity;
	private TrailRenderer trail;
	public float maxVelocity;
	private double nextEmitTime;
	public float emitParticleMultiplier;
	private ParticleEmitter particle;
	/// <summary>
	/// Scales the existing velocity before a kick force is added, so (10,0,0) becomes (-1,0,0).
	/// </summary>
	private float keepVelMulti;
	private double nextPossibleShootTime;
	private float shootIntervall;

	public FootballBehaviour()
	{
		soundCreateTolerance = 4f;
		soundCreateTolerancePost = 6f;
		trailLength = 0.05f;
		postCollisionVelocity = 0.2f;
		emitIntervall = 0.3f;
		headerDistToBall = 1f;
		distToBall = 2f;
		bufferedState = new BallNetworkState[20];
		networkStatesCount = 0;
		extraPolTime = 0f;
		saveServerBufferedPosIntervall = 0.005f;
		saveServerBufferedPosTime = 0f;
		ballInGameDist = 200f;
		maxVelocity = 25f;
		nextEmitTime = 0f;
		emitParticleMultiplier = 0.5f;
		keepVelMulti = -0.1f;
		nextPossibleShootTime = 0f;
		shootIntervall = 0.33f;
	}

	public void Start ()
	{
		// Every slot gets an object, so reading bufferedState[0].timestamp works before any state
		// arrives.
		for (int i = 0; i < bufferedState.Length; i++)
		{
			bufferedState[i] = new BallNetworkState();
		}
	}

	public void OnNetworkInstantiate (NetworkMessageInfo info)
	{
		Transform grassParticles = transform.Find("GrassParticles");
		particle = grassParticles.particleEmitter;
		lastVelocity = clientVelocity = rigidbody.velocity;
		// Non-owners remove physics, so their ball moves only from buffered network states.
		if (!networkView.isMine){
			UnityEngine.Object.Destroy(rigidbody);
			UnityEngine.Object.Destroy(collider);
		}
		Global.football = transform;
		shadowPlane = transform.Find("shadowPlane");
		// The shadow is unparented so it does not roll with the ball. LateUpdate repositions it
		// each frame.
		shadowPlane.parent = null;
		trail = (TrailRenderer)GetComponent(typeof(TrailRenderer));
 	}

	public void OnCollisionEnter (Collision collisionInfo)
	{
		// Volume grows with impact speed: a relative speed of 25 gives 0.5, and 50 or more gives
		// 1.
		float hitVol = Mathf.Clamp(collisionInfo.relativeVelocity.magnitude * 0.02f, 0f, 1f);
		// Hits on layer 13 faster than soundCreateTolerancePost play the metal sound here, and on
		// the other peers by RPC.
		if (collisionInfo.gameObject.layer == 13)
		if (collisionInfo.relativeVelocity.magnitude > soundCreateTolerancePost){
			CreateMetallImpactSound(hitVol);
			networkView.RPC("CreateMetallImpactSound", RPCMode.Others, hitVol);
		}
		// Layers 8 and 9 cut the ball's speed to 20%. Only layer 8 records its network owner as
		// the last toucher.
		if (collisionInfo.gameObject.layer == 8 || collisionInfo.gameObject.layer == 9)
		{
			if (collisionInfo.gameObject.layer == 8) Global.lastPlayerTouchingBall = collisionInfo.gameObject.networkView.owner;
			rigidbody.velocity = rigidbody.velocity * postCollisionVelocity;
			CreateBlubImpactSound(hitVol);
			networkView.RPC("CreateBlubImpactSound", RPCMode.Others, hitVol);
		}
	}

	[RPC]
	public void CreateMetallImpactSound (float vol)
	{
		SoundManager.CreateSound(metallImpactAudioClip, 0.001f, vol, transform.position, false);
	}

	[RPC]
	public void CreateBlubImpactSound (float vol)
	{
		int clipNr = RandomInt.Range(0, blubImpactAudioClip.Length - 1);
		SoundManager.CreateSound(blubImpactAudioClip[clipNr], 0.001f, vol, transform.position, false);
	}

	public void Update () {
		
		Vector3 actVelocity;

		// The server caps speed: at speed 50 with maxVelocity 25, velocity is scaled by 0.5.
		if (Network.isServer) {
			actVelocity = rigidbody.velocity;
			if (actVelocity.sqrMagnitude > maxVelocity * maxVelocity)
			{
				rigidbody.velocity = rigidbody.velocity * (maxVelocity / actVelocity.magnitude);
				actVelocity = rigidbody.velocity;
			}
		}
		else actVelocity = clientVelocity;
		Global.ballVelocity = actVelocity;
		// Trail lifetime grows with speed squared: speed 20 gives 400 × 0.0025 = 1 second.
		trail.time = (actVelocity.sqrMagnitude) * (trailLength * trailLength);
		if (!audio.isPlaying)
		if ((lastVelocity - actVelocity).sqrMagnitude > (soundCreateTolerance * soundCreateTolerance)){
				int clipNr = RandomInt.Range(0, ballHitClips.Length - 1);
				audio.clip =  ballHitClips[clipNr];
				audio.Play();
				UnityEngine.Object.Instantiate(spike, transform.position, transform.rotation);
			}
		lastVelocity = actVelocity;
		// Near the ground, grass particles are emitted at most every emitIntervall, with a count
		// of half the speed: speed 10 gives 5.
		if (((transform.position.y) < 0.5f) && ((Time.time) > nextEmitTime))
		{
			particle.Emit((int)(emitParticleMultiplier * actVelocity.magnitude));
			nextEmitTime = Time.time + emitIntervall;
		}
		if (!Global.gameOverFlag)
		if (transform.position.x < 0) Statistic.ballPosATime += Time.deltaTime;
		else if (transform.position.x > 0) Statistic.ballPosBTime += Time.deltaTime;
	}

	public void LateUpdate()
	{
		if (!networkView.isMine)
		{	
			double currentNetTime = Network.time;
			// Global.interpolation is in milliseconds: 100 places playback 0.1 s behind network
			// time.
			double interpolationTime = currentNetTime - (Global.interpolation * 0.001f);
			// If the newest state is later than the playback time, the position is interpolated.
			// Otherwise it is extrapolated.
			if (bufferedState[0].timestamp > interpolationTime)
			{
				for (int i = 0; i < networkStatesCount; i++)
				{
					// Uses the first state at or before the playback time. If none is that old, it
					// falls back to the oldest stored state.
					if ((bufferedState[i].timestamp <= interpolationTime) || (i == (networkStatesCount - 1)))
					{
						// the state one slot newer, if it exists
						BallNetworkState lhs = new BallNetworkState();
						lhs = bufferedState[Mathf.Max(i - 1, 0)];
						// the older one
						BallNetworkState rhs = new BallNetworkState();
						rhs = bufferedState[i];
						// time difference between both
						double length = lhs.timestamp - rhs.timestamp;
						float t = 0;
						// Example: rhs at 1.00, lhs at 1.05 and a target of 1.02 give t = 0.4.
						// When i is 0, both are the same state and t stays 0.
						if ((length) > 0.0001f) t = (float)((interpolationTime - rhs.timestamp) / length);
						transform.position = Vector3.Lerp(rhs.pos, lhs.pos, t);
						transform.rotation = Quaternion.Slerp(rhs.rot, lhs.rot, t);
						break;
					}
				}
			}
			else {
				// A new newest state restarts extrapolation from that position.
				if (extraPolPos != bufferedState[0].pos)
				{
					extraPolTime = 0;
					extraPolPos = bufferedState[0].pos;
				}
				extraPolTime += Time.deltaTime;
				// Velocity (5,0,0) after 0.1 s puts the ball 0.5 units past the last received
				// position.
				transform.position = bufferedState[0].pos + clientVelocity * extraPolTime;
				transform.rotation = bufferedState[0].rot;
			}
		}
		else if ((Time.time) > saveServerBufferedPosTime)
		{
			// The owner keeps its own history the same way. The oldest entry drops off the end.
			for (int i2 = bufferedState.Length - 1; i2 >= 1; i2--)
			{
				bufferedState[i2] = bufferedState[i2 - 1];
			}
			BallNetworkState tempState = new BallNetworkState();
			tempState.timestamp = Network.time;
			tempState.pos = transform.position;
			tempState.rot = transform.rotation;
			bufferedState[0] = tempState;
			networkStatesCount = Mathf.Min(networkStatesCount + 1, bufferedState.Length);
			saveServerBufferedPosTime = Time.time + saveServerBufferedPosIntervall;
		}

		shadowPlane.position = transform.position;
		Vector3 shadowPos = shadowPlane.position;
		shadowPos.y = 0.1f;
		shadowPlane.position = shadowPos;
		// Shadow scale shrinks with height: 3 at ground level, 2.25 at 2.5, and 1.5 at 5 or above.
		float shadowScale = 1.5f + (1 - Mathf.Clamp(transform.position.y, 0, 5) * 0.2f) * 1.5f;
		shadowPlane.localScale = new Vector3(shadowScale, 0, shadowScale);

		// True while the ball is within ballInGameDist of the origin. The trail and shadow show
		// only then.
		bool toFar = transform.position.sqrMagnitude < ballInGameDist * ballInGameDist;
		trail.enabled = toFar;
		shadowPlane.renderer.enabled = toFar;

	}

	public void ServerKickBall(Vector3 shootDir, float shootForce)
	{
		KickBall(shootDir, shootForce, default(NetworkMessageInfo));
	}

	[RPC]
	public void KickBall(Vector3 shootDir, float shootForce, NetworkMessageInfo info)
	{
		// Only the server applies kicks, and only once Global.football is set.
		if (!Global.football || !Network.isServer) return;
		if (nextPossibleShootTime > Time.time) return;											// soft cooldown - collision checked too
		// Only kicks stronger than 300 start the cooldown, so weaker kicks never block later ones.
		if ((shootForce) > 300) nextPossibleShootTime = Time.time + shootIntervall;
		cPlayer p = null;
		double shootTime;
		bool isSelf = (info.sender == networkView.owner);
		// A kick from this node uses the current time and the local player. A remote kick uses the
		// sender's timestamp and looks the player up.
		if (isSelf)
		{
			shootTime = Network.time;
			p = Global.myPlayer;
		}
		else
		{
			shootTime = info.timestamp;
			p = GetPlayer(info.sender);
		}
		if ((shootForce) > 900 && p != null) Debug.Log("### HIGH SHOOT FORCE ### playername: " + p.transform.name + " - shootForce: " + shootForce);
		if (p != null)
		{
			bool proceed = true;
			for (int i = 0; i < networkStatesCount; i++)										// collision check stuff
			{
				// collision check with sender ###
				if ((bufferedState[i].timestamp < shootTime) || (i == (networkStatesCount - 1)) || isSelf)
				{
					Vector3 ballPos;
					if (isSelf)
						ballPos = transform.position;
					else
						ballPos = bufferedState[i].pos;
						
					Vector3 shootPlayerPos = p.transform.position;
					// The kick is refused only if the ball is farther than headerDistToBall from a
					// point 2 above the player and also farther than distToBall from a point 0.3
					// above.
					if ((ballPos - (shootPlayerPos + Vector3.up * 2)).magnitude > headerDistToBall)
						if ((ballPos - (shootPlayerPos + (Vector3.up * 0.3f))).magnitude > distToBall)
						{
							Debug.Log((ballPos - shootPlayerPos).magnitude + " = ballDist to shooting player - TOO FAR - DONT SHOOT state: " + i);
							proceed = false;
						}
					// Only one state is ever checked.
					break;
				}
				// ### collision check with sender
			}
			// ## dont shoot because of bad collision ###
			if (proceed)
			{
				p.transform.SendMessage("IgnoreBallCollision");										// server ignores that shit too
				Global.lastPlayerTouchingBall = p.netPlayer;
				if (p.team == eTeamID.teamA) Statistic.teamAballContacts++;
				else if (p.team == eTeamID.teamB) Statistic.teamBballContacts++;
				// The old motion is reversed and cut to a tenth before the kick force is added.
				rigidbody.velocity = rigidbody.velocity * keepVelMulti;
				rigidbody.angularVelocity = rigidbody.angularVelocity * keepVelMulti;
				rigidbody.AddForce(shootDir * shootForce);
			}
		}
	}

	/// <summary>
	/// Linear search of Global.playersArray by network player. Returns null when no player matches.
	/// </summary>
	public cPlayer GetPlayer(NetworkPlayer ownr)
	{
		int i;
		cPlayer p = null;
		for (i = 0; i < Global.playersArray.length; i++)
		{
			p = (cPlayer)Global.playersArray[i];
			if (p.netPlayer == ownr) return p;
		}
		return null;
	}

	/// <summary>
	/// The writer and reader must use the same order: rotation, position, velocity.
	/// </summary>
	public void OnSerializeNetworkView (BitStream stream, NetworkMessageInfo info)
	{
		Quaternion direction = default(Quaternion);
		Vector3 ballVel = default(Vector3);
		Vector3 posi = default(Vector3);
		if (stream.isWriting)
		{
			direction = transform.rotation;
			stream.Serialize(ref direction);
			posi = transform.position;
			stream.Serialize(ref posi);
			ballVel = rigidbody.velocity;
			stream.Serialize(ref ballVel);
		} else 
		{
			stream.Serialize(ref direction);
			stream.Serialize(ref posi);
			
			// Each received state is pushed in at index 0 with the sender's timestamp, dropping
			// the oldest.
			for (int i2 = bufferedState.Length - 1; i2 >= 1; i2--)
	 		{
				bufferedState[i2] = bufferedState[i2 - 1];
		 	}

			BallNetworkState tempState = new BallNetworkState();
			tempState.timestamp = info.timestamp;
			tempState.pos = posi;
			tempState.rot = direction;
			bufferedState[0] = tempState;
			networkStatesCount = Mathf.Min(networkStatesCount + 1, bufferedState.Length);
			int i = 0;
			// An older timestamp ahead of a newer one is only logged. The state stays where it was
			// inserted.
			while (i < networkStatesCount - 1)
			{
				if (bufferedState[i].timestamp < bufferedState[i + 1].timestamp) Debug.Log("State inconsistent" + Network.time);
				i = i + 1;
			}
			
			// Velocity is read last, matching the write order.
			stream.Serialize(ref ballVel);
			clientVelocity = ballVel;
		}
	}
	
	public void Main(){}
}
