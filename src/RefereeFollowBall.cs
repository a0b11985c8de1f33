/*
 * Moves a referee character to keep within a band of distance from Global.football, and plays a
 * whistle jump when Whistle is called. Update either chases or backs away using a
 * CharacterController, with delay timers that keep a move going for a second after its trigger
 * clears. While whistleFlag is set, it instead runs a timed jump that overrides the chase.
 * LateUpdate makes the detached shadow plane and the spawned whistle and cloth objects follow the
 * referee's transform.
 */
using System;
using Boo.Lang.Runtime;

[Serializable]
public class RefereeFollowBall : UnityEngine.MonoBehaviour
{
	public UnityEngine.GameObject whistlePrefab;

	public UnityEngine.GameObject clothPrefab;

	public float distToBall;

	public float distTolerance;

	public float speed;

	private UnityEngine.Transform whistle;

	private UnityEngine.Transform cloth;

	private UnityEngine.Transform shadowPlane;

	public string runAni;

	public string jumpAni;

	private UnityEngine.CharacterController controller;

	private float rotateSpeed;

	private float runToDelayTime;

	private float runToDelay;

	private float runBackDelayTime;

	private float runBackDelay;

	private bool whistleFlag;

	private float jumpHeight;

	private float jumpDur;

	private float curJumpProgress;

	public RefereeFollowBall()
	{
		this.distToBall = 10f;
		this.distTolerance = 2f;
		this.speed = 6f;
		this.runAni = "run";
		this.jumpAni = "jump";
		this.rotateSpeed = 360f;
		this.runToDelayTime = 0f;
		this.runToDelay = 1f;
		this.runBackDelayTime = 0f;
		this.runBackDelay = 1f;
		this.whistleFlag = false;
		this.jumpHeight = 2;
		this.jumpDur = 0.9f;
		this.curJumpProgress = 0f;
	}

	public void Start()
	{
		this.shadowPlane = base.transform.Find("shadowPlane");
		// Once detached, the shadow no longer inherits the referee's rotation or jump height;
		// LateUpdate places it each frame instead.
		this.shadowPlane.parent = null;
		this.controller = (UnityEngine.CharacterController)this.GetComponent(typeof(UnityEngine.CharacterController));
		UnityEngine.GameObject go = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(this.whistlePrefab);
		if (go) 
		{
			this.whistle = go.transform;
		}
		go = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(this.clothPrefab);
		if (go) 
		{
			this.cloth = go.transform;
		}
	}

	public void Update()
	{
		float deltaTime = UnityEngine.Time.deltaTime;
		if (!Global.football) 
		{
			return;
		}
		if (!this.whistleFlag) 
		{
			UnityEngine.Vector3 bpos = Global.football.position;
			bpos.y = 0;
			UnityEngine.Vector3 behindBall = bpos - base.transform.position;
			UnityEngine.Vector3 distV = Global.football.position - base.transform.position;
			float distToBallSq = distV.sqrMagnitude;
			UnityEngine.Quaternion rotTarget = new UnityEngine.Quaternion();
			UnityEngine.Vector3 targetTheta = UnityEngine.Vector3.forward * this.distToBall;
			// With distToBall 10 and distTolerance 2, the referee backs off inside 8 units and
			// closes in beyond 12. A ball farther than 200 units disables both and clears the
			// delay timers.
			bool ballInRange = distToBallSq < 200f * 200f;
			bool tooClose = distToBallSq < (this.distToBall - this.distTolerance) * (this.distToBall - this.distTolerance) && ballInRange;
			bool tooFar = distToBallSq > (this.distToBall + this.distTolerance) * (this.distToBall + this.distTolerance) && ballInRange;
			// targetTheta is the fixed world point 10 units along Z; when the ball lies within 8
			// units of it, the referee retreats toward the world origin instead.
			bool targetNearBall = (targetTheta - bpos).sqrMagnitude < (this.distToBall - this.distTolerance) * (this.distToBall - this.distTolerance);
			if (!ballInRange) 
			{
				this.runBackDelayTime = this.runToDelayTime = 0f;
			}
			// The run-back branch is checked first, so being too close wins over any pending
			// run-to delay.
			if (tooClose || this.runBackDelayTime > UnityEngine.Time.time) 
			{
				if (tooClose) 
				{
					this.runBackDelayTime = UnityEngine.Time.time + this.runBackDelay;
				}
				if (targetNearBall) 
				{
					targetTheta = UnityEngine.Vector3.zero;
				}
				UnityEngine.Vector3 dir = (targetTheta - base.transform.position);
				rotTarget = UnityEngine.Quaternion.LookRotation(dir);
				Util.YSmoothRotate(this.rotateSpeed, base.transform, rotTarget.eulerAngles.y);
				controller.Move(base.transform.forward * this.speed * deltaTime + UnityEngine.Vector3.up * -9.81f * deltaTime);
				if (!base.animation.isPlaying) 
				{
					base.animation.CrossFade(this.runAni, 0.3f);
				}
			}
			else
			{
				if (tooFar || this.runToDelayTime > UnityEngine.Time.time) 
				{
					if (tooFar) 
					{
						this.runToDelayTime = UnityEngine.Time.time + this.runToDelay;
					}
					UnityEngine.Vector3 dir = behindBall;
					rotTarget = UnityEngine.Quaternion.LookRotation(dir);
					Util.YSmoothRotate(this.rotateSpeed, base.transform, rotTarget.eulerAngles.y);
					controller.Move(base.transform.forward * this.speed * deltaTime + UnityEngine.Vector3.up * -9.81f * deltaTime);
					if (!base.animation.isPlaying) 
					{
						base.animation.CrossFade(this.runAni, 0.3f);
					}
				}
				else
				{
					// Inside the band, the run clip is stopped and its first frame sampled as a
					// standing pose, while the referee keeps turning toward the ball.
					if (base.animation.isPlaying) 
					{
						base.animation.Stop();
						base.gameObject.SampleAnimation(base.animation[this.runAni].clip, 0f);
					}
					if (ballInRange) 
					{
						UnityEngine.Vector3 dir = behindBall;
						rotTarget = UnityEngine.Quaternion.LookRotation(dir);
						Util.YSmoothRotate(this.rotateSpeed, base.transform, rotTarget.eulerAngles.y);
					}
				}
			}
		}
		else
		{
			// Each frame the target yaw is the reverse of the current facing.
			UnityEngine.Quaternion backDir = UnityEngine.Quaternion.LookRotation(-base.transform.forward);
			Util.YSmoothRotate(this.rotateSpeed, base.transform, backDir.eulerAngles.y);
			if (this.curJumpProgress == 0) 
			{
				base.animation.Stop();
				base.animation.CrossFade(this.jumpAni, 0f);
			}
			this.curJumpProgress += deltaTime;
			if (this.curJumpProgress > this.jumpDur) 
			{
				this.curJumpProgress = this.jumpDur;
			}
			float[] sinTable = FastSinTable.sinTable;
			// Height is set directly rather than through the controller. Progress over jumpDur
			// (0.9 s) maps to table index 0..180, scaled by jumpHeight 2; for example, 0.45 s
			// gives index 90.
			float newPosY = sinTable[RuntimeServices.NormalizeArrayIndex(sinTable, (int)(this.curJumpProgress / this.jumpDur * 180f))] * this.jumpHeight;
			UnityEngine.Vector3 p = base.transform.position;
			p.y = newPosY;
			base.transform.position = p;
			// The clamp above makes this equality exact on the final frame, which ends the jump,
			// clears whistleFlag and restores the standing pose.
			if (this.curJumpProgress == this.jumpDur) 
			{
				this.curJumpProgress = 0;
				this.whistleFlag = false;
				base.animation.Stop();
				base.gameObject.SampleAnimation(base.animation[this.runAni].clip, 0f);
			}
		}
	}

	public void Whistle()
	{
		base.audio.Play();
		this.whistleFlag = true;
	}

	public void LateUpdate()
	{
		UnityEngine.Vector3 pos = base.transform.position;
		UnityEngine.Quaternion rot = base.transform.rotation;
		this.shadowPlane.position = pos;
		UnityEngine.Vector3 shadowPos = this.shadowPlane.position;
		// The shadow follows the referee horizontally but stays just above the ground at y 0.1.
		shadowPos.y = 0.1F;
		this.shadowPlane.position = shadowPos;
		this.whistle.position = pos;
		this.whistle.rotation = rot;
		this.cloth.position = pos;
		this.cloth.rotation = rot;
	}

	public void Main()
	{
	}
}
