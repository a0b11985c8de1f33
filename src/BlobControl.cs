/*
 * Turns player input each frame into movement, jumping, shooting, headers and dribbling for a
 * character moved by a CharacterController. Update picks the next playerState through ordered
 * comparisons on ePlayerState, tells the sibling BlobAni which clip to play, then runs the
 * per-state method. The run, shoot and jump methods set the state to undefined when they end, so
 * the next Update chooses again. On the server, kicks go through FootballBehaviour.ServerKickBall;
 * clients send them to the server as a KickBall RPC. Sprint stamina is published through
 * Global.playerFitness, and LateUpdate keeps the shadow plane on the ground and draws the aim line
 * toward Global.cursor.
 */
using System;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class BlobControl : UnityEngine.MonoBehaviour
{
	public float jumpSpeed;

	public float jumpHeight;

	public float rotateSpeed;

	public float distToBall;

	public float dribbleDistToBall;

	public float headerDistToBall;

	public float dribbleForce;

	public float speed;

	public float shootForce;

	public float shootAccurancy;

	public float headerForce;

	public float flankYOffset;

	public float fitnessRecovery;

	private ePlayerState playerState;

	private UnityEngine.Vector3 moveDir;

	private float curJumpDist;

	private float gravityVelocity;

	private float gravity;

	private UnityEngine.CharacterController controller;

	private float sprintMultiplier;

	private float relativeJumpSpeed;

	private BlobAni ani;

	private FootballBehaviour footballScript;

	private float fullForceDist;

	private UnityEngine.Transform shadowPlane;

	private float curFitness;

	private float sprintFitnessCost;

	private float fitnessCoolDownDur;

	private double lastSprintTime;

	private double nextShootTime;

	private float shootIntervall;

	private float maxBallVel;

	private float dribbleIntervall;

	private double nextDribbleTime;

	private UnityEngine.TrailRenderer trail;

	private UnityEngine.LineRenderer lr;

	public BlobControl()
	{
		this.jumpSpeed = 1.6F;
		this.jumpHeight = 1.6F;
		this.rotateSpeed = 360F;
		this.distToBall = 1F;
		this.dribbleDistToBall = 1.1F;
		this.headerDistToBall = 1F;
		this.dribbleForce = 50F;
		this.speed = 8F;
		this.shootForce = 900F;
		this.shootAccurancy = 0.5F;
		this.headerForce = 600F;
		this.flankYOffset = 0.5F;
		this.fitnessRecovery = 3F;
		this.playerState = ePlayerState.idle;
		this.curJumpDist = 0F;
		this.gravityVelocity = 0F;
		this.gravity = 9.81F;
		this.sprintMultiplier = 1.33F;
		this.relativeJumpSpeed = 0.66F;
		this.fullForceDist = 6F;
		this.curFitness = 100F;
		this.sprintFitnessCost = 33F;
		this.fitnessCoolDownDur = 1.0F;
		this.lastSprintTime = 0;
		this.nextShootTime = 0.0F;
		this.shootIntervall = 1F;
		this.maxBallVel = 9.5F;
		this.dribbleIntervall = 0.15F;
		this.nextDribbleTime = 0.0F;
	}

	public void Start()
	{
		this.trail = (UnityEngine.TrailRenderer)this.GetComponentInChildren(typeof(UnityEngine.TrailRenderer));
		this.controller = (UnityEngine.CharacterController)this.GetComponent(typeof(UnityEngine.CharacterController));
		this.ani = (BlobAni)this.GetComponent(typeof(BlobAni));
		// Update turns shadowPlane toward the cursor every frame, so its forward axis is the
		// aiming direction used for shots, headers and dribbles.
		this.shadowPlane = base.transform.Find("shadowPlane");
		this.lr = (UnityEngine.LineRenderer)Global.cursor.GetComponent(typeof(UnityEngine.LineRenderer));
	}

	public void Update()
	{
		float delta = UnityEngine.Time.deltaTime;
		if (Global.football != null && this.footballScript == null) 
		{
			// Looked up here rather than in Start, so it is found whenever Global.football becomes
			// non-null; once found it is kept.
			this.footballScript = (FootballBehaviour)Global.football.GetComponent(typeof(FootballBehaviour));
		}
		this.shadowPlane.rotation = UnityEngine.Quaternion.LookRotation(Global.cursor.position - this.shadowPlane.position);
		// Fitness recovers only after fitnessCoolDownDur seconds have passed since the last sprint
		// frame. At fitnessRecovery 3 per second an empty bar takes about 33 seconds to refill,
		// and any overshoot past 100 is clamped on the following frame.
		if (UnityEngine.Time.time > (float)(this.lastSprintTime + this.fitnessCoolDownDur)) 
		{
			if (this.curFitness < 100f) 
			{
				this.curFitness += this.fitnessRecovery * delta;
			}
			else
			{
				this.curFitness = 100f;
			}
		}
		Global.playerFitness = this.curFitness;
		if (!Global.showIngameMenu && !Global.inGameChatActive) 
		{
			this.moveDir = UnityEngine.Vector3.forward * UnityEngine.Input.GetAxis("Vertical") + UnityEngine.Vector3.right * UnityEngine.Input.GetAxis("Horizontal");
		}
		else
		{
			// While the menu or chat is active, the player stops and is forced idle. The return
			// skips the state machine, so no kicks or jumps happen.
			this.moveDir = UnityEngine.Vector3.zero;
			if (this.playerState != ePlayerState.idle) 
			{
				this.ani.Idle();
				this.playerState = ePlayerState.idle;
			}
			return;
		}
		UnityEngine.Vector3 distanceToBall = new UnityEngine.Vector3();
		bool validShot = false;
		if (Global.football) 
		{
			// Distance is measured from a point a quarter unit ahead of and 0.2 above the player's
			// origin. validShot needs that distance within distToBall and the ball slower than
			// maxBallVel, compared as squares to avoid square roots.
			distanceToBall = Global.football.position - (base.transform.position + base.transform.forward * 0.25F + base.transform.up * 0.2F);
			validShot = distanceToBall.sqrMagnitude < this.distToBall * this.distToBall && Global.ballVelocity.sqrMagnitude < this.maxBallVel * this.maxBallVel;
		}
		// These guards rely on the declared order of ePlayerState: each action can start only from
		// a state ordered below the value it is compared with. A state set to undefined falls
		// through to whichever branch applies.
		if (this.playerState < ePlayerState.shoot && UnityEngine.Input.GetButton("Jump") && this.controller.isGrounded) 
		{
			this.ani.Jump();
			this.playerState = ePlayerState.jump;
		}
		else if (this.playerState < ePlayerState.jump && (UnityEngine.Input.GetButton("Fire1") || UnityEngine.Input.GetButton("Fire2")) && UnityEngine.Time.time > this.nextShootTime && validShot) 
		{
			this.ani.Shoot();
			// vertAim is drawn between 0.1 and 1.5 minus shootAccurancy, so higher accuracy
			// narrows the upward spread; Fire2 adds flankYOffset for a higher ball.
			float vertAim = RandomInt.Range(0.1F, 1.5F - this.shootAccurancy);
			float height = 2F;
			if (UnityEngine.Input.GetButton("Fire2")) 
			{
				vertAim += this.flankYOffset;
			}
			// Lower aims hit harder. With shootForce 900 and vertAim 0.5, kickforce is
			// 900*1.5*0.66 + 900*0.33 = 1188; a cursor 3 units away gives 3/6*1188 + 50 = 644, and
			// at 6 units or more the full 1238.
			float kickforce = this.shootForce * (height - vertAim) * 0.66F + this.shootForce * 0.33F;
			// The shadow position cancels out, leaving the shadow plane's forward axis plus
			// vertAim upward, which points toward the cursor with lift.
			UnityEngine.Vector3 dir = this.shadowPlane.position + this.shadowPlane.forward + UnityEngine.Vector3.up * vertAim - this.shadowPlane.position;
			float distToCursor = (Global.cursor.position - base.transform.position).magnitude;
			float shootForce = UnityEngine.Mathf.Clamp(distToCursor, 0, this.fullForceDist) / this.fullForceDist * kickforce + this.dribbleForce;
			if (this.footballScript) 
			{
				if (UnityEngine.Network.isServer) 
				{
					this.footballScript.ServerKickBall(dir.normalized, shootForce);
				}
				else
				{
					Global.football.networkView.RPC("KickBall", UnityEngine.RPCMode.Server, new object[]{dir.normalized, shootForce});
				}
			}
			// The interval is truncated to whole seconds; with the default 1 and sprintMultiplier
			// 1.33 both cases give 1. Dribbling stays blocked for one more shootIntervall after
			// the shot cooldown.
			int shootIntervall = (int)this.shootIntervall;
			if (UnityEngine.Input.GetButton("Sprint")) 
			{
				shootIntervall = (int)(shootIntervall * this.sprintMultiplier);
			}
			this.nextShootTime = UnityEngine.Time.time + shootIntervall;
			this.nextDribbleTime = this.nextShootTime + this.shootIntervall;
			this.playerState = ePlayerState.shoot;
		}
		else if (this.playerState < ePlayerState.run && this.moveDir != UnityEngine.Vector3.zero) 
		{
			this.ani.Run();
			this.playerState = ePlayerState.run;
		}
		else if (this.playerState < ePlayerState.idle) 
		{
			this.ani.Idle();
			this.playerState = ePlayerState.idle;
		}
		// The method for a newly chosen state runs in the same frame it was entered.
		ePlayerState currentState = this.playerState;
		if (currentState == ePlayerState.idle) 
		{
			this.idle();
		}
		else if (currentState == ePlayerState.run) 
		{
			this.run(distanceToBall, validShot);
		}
		else if (currentState == ePlayerState.shoot) 
		{
			this.shoot();
		}
		else if (currentState == ePlayerState.jump) 
		{
			this.jump();
		}
	}

	public void LateUpdate()
	{
		UnityEngine.Vector3 shadowPos = this.shadowPlane.position;
		shadowPos.y = 0.066F;
		this.shadowPlane.position = shadowPos;
		UnityEngine.Vector3 dir = Global.cursor.position - base.transform.position;
		// The aim line appears only when Global.aimhelp is set and the cursor is more than
		// sqrt(8), about 2.83 units, away. It runs from one unit short of the cursor to one unit
		// ahead of the player, just above the ground.
		if (Global.cursor && dir.sqrMagnitude > 8 && Global.aimhelp) 
		{
			this.lr.enabled = true;
			UnityEngine.Vector3 img = base.transform.position + dir.normalized;
			img.y = 0.05F;
			this.lr.SetPosition(0, Global.cursor.position - dir.normalized);
			this.lr.SetPosition(1, img);
		}
		else
		{
			this.lr.enabled = false;
		}
	}

	public void idle()
	{
		float deltaTime = UnityEngine.Time.deltaTime;
		// Idle still pushes down by gravity each frame, so the controller keeps ground contact for
		// the isGrounded jump check.
		this.controller.Move(UnityEngine.Vector3.up * -this.gravity * deltaTime);
	}

	public void run(UnityEngine.Vector3 distanceToBall, bool validShot)
	{
		// Releasing the movement keys ends running; undefined lets the next Update choose idle.
		if (this.moveDir == UnityEngine.Vector3.zero) 
		{
			this.playerState = ePlayerState.undefined;
			return;
		}
		// Auto-dribble needs a slow ball within dribbleDistToBall, the dribble cooldown elapsed,
		// and neither fire button held, so it cannot take the place of a shot.
		if (Global.ballVelocity.sqrMagnitude < this.maxBallVel * this.maxBallVel && distanceToBall.sqrMagnitude < this.dribbleDistToBall * this.dribbleDistToBall && this.shadowPlane && UnityEngine.Time.time > this.nextDribbleTime && !UnityEngine.Input.GetButton("Fire1") && !UnityEngine.Input.GetButton("Fire2")) 
		{
			this.dribble();
		}
		float deltaTime = UnityEngine.Time.deltaTime;
		float curSpeed = this.speed;
		// Sprinting costs sprintFitnessCost (33) per second and needs enough fitness for this
		// frame's cost; from 100 that gives about three seconds of sprint. lastSprintTime is
		// recorded to delay recovery.
		if (UnityEngine.Input.GetButton("Sprint") && this.curFitness > this.sprintFitnessCost * deltaTime) 
		{
			curSpeed *= this.sprintMultiplier;
			this.trail.enabled = true;
			this.curFitness -= this.sprintFitnessCost * deltaTime;
			this.lastSprintTime = UnityEngine.Time.time;
		}
		else
		{
			this.trail.enabled = false;
		}
		UnityEngine.Quaternion newPlayerRot = UnityEngine.Quaternion.LookRotation(this.moveDir);
		Util.YSmoothRotate(this.rotateSpeed, base.transform, newPlayerRot.eulerAngles.y);
		// Forward movement waits until the smoothed rotation faces within about 60 degrees of a
		// unit-length input direction, so the player turns on the spot first.
		if (UnityEngine.Vector3.Dot(this.moveDir, base.transform.forward) > 0.5F) 
		{
			this.controller.Move((base.transform.forward * curSpeed + UnityEngine.Vector3.up * -this.gravity) * deltaTime);
		}
	}

	public void shoot()
	{
		if (!base.animation.isPlaying) 
		{
			this.playerState = ePlayerState.undefined;
		}
	}

	public void jump()
	{
		// gravityVelocity rises from 0 to 1 at jumpSpeed per second (about 0.63 s at 1.6) and maps
		// to table index 0..180. Only the change from last frame's height, curJumpDist, is passed
		// to Move.
		float dropSpeed = UnityEngine.Time.deltaTime * this.jumpSpeed;
		float forwardSpeed = UnityEngine.Time.deltaTime * this.speed * this.relativeJumpSpeed;
		this.gravityVelocity += dropSpeed;
		if (this.gravityVelocity > 1) 
		{
			this.gravityVelocity = 1;
		}
		float[] sinTable = FastSinTable.sinTable;
		float dist = (sinTable[RuntimeServices.NormalizeArrayIndex(sinTable, (int)(this.gravityVelocity * 180))] * this.jumpHeight);
		this.controller.Move(this.moveDir.normalized * forwardSpeed + new UnityEngine.Vector3(0f, dist - this.curJumpDist, 0f));
		this.curJumpDist = dist;
		// Landing is detected once progress has reached 1 and the height is back under 0.1; the
		// state and jump values then reset for the next jump.
		if (this.curJumpDist < 0.1f && this.gravityVelocity == 1) 
		{
			this.playerState = ePlayerState.undefined;
			this.gravityVelocity = 0;
			this.curJumpDist = 0;
		}
		if (Global.football && UnityEngine.Time.time > this.nextShootTime) 
		{
			// Headers test from a point 2 units up, at head height. They share nextShootTime with
			// shots, so one contact does not kick repeatedly.
			UnityEngine.Vector3 primaryTarget = Global.football.position - (base.transform.position + base.transform.forward * 0.25F + base.transform.up * 2f);
			if (primaryTarget.sqrMagnitude < this.headerDistToBall * this.headerDistToBall) 
			{
				float vertAim = RandomInt.Range(0.1F, 1.5F - this.shootAccurancy);
				UnityEngine.Vector3 dir = (this.shadowPlane.position + this.shadowPlane.forward + UnityEngine.Vector3.up * vertAim) - this.shadowPlane.position;
				if (this.footballScript) 
				{
					if (UnityEngine.Network.isServer) 
					{
						this.footballScript.ServerKickBall(dir.normalized, this.headerForce);
					}
					else
					{
						Global.football.networkView.RPC("KickBall", UnityEngine.RPCMode.Server, new object[]{dir.normalized, this.headerForce});
					}
				}
				this.nextShootTime = UnityEngine.Time.time + this.shootIntervall;
			}
		}
	}

	public void dribble()
	{
		// Pushes the ball from the shadow plane toward the cursor with dribbleForce 50, or 66.5
		// when sprinting, then waits dribbleIntervall (0.15 s).
		UnityEngine.Vector3 dir = Global.cursor.position - this.shadowPlane.position;
		float shootForce = this.dribbleForce;
		if (UnityEngine.Input.GetButton("Sprint")) 
		{
			shootForce *= this.sprintMultiplier;
		}
		if (this.footballScript) 
		{
			if (UnityEngine.Network.isServer) 
			{
				this.footballScript.ServerKickBall(dir.normalized, shootForce);
			}
			else
			{
				Global.football.networkView.RPC("KickBall", UnityEngine.RPCMode.Server, new object[]{dir.normalized, shootForce});
			}
		}
		this.nextDribbleTime = UnityEngine.Time.time + this.dribbleIntervall;
	}

	public void Main()
	{
	}
}
