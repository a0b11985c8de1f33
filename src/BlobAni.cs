/*
 * Drives a character's legacy Animation clips and a bobbing motion on a set of child transforms.
 * Other scripts either call Run, Jump, Shoot or Idle directly, or assign curAni; Update then calls
 * the matching method once, because each of those four methods sets lastAni equal to curAni.
 * InitAnimations applies clip wrap modes and speeds from Start and again from OnEnable. LateUpdate
 * moves each blobbyBack transform up and down around the local Y captured in Start, using a timer
 * that wraps every bounceDur seconds.
 */
using System;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class BlobAni : UnityEngine.MonoBehaviour
{
	public float crossFadeTime;

	public string run;

	public string jump;

	public string shoot;

	public float bounceHeight;

	public UnityEngine.Transform[] blobbyBack;

	public float bounceDur;

	private float[] startBackYPos;

	private float bounceDelta;

	public eBlobAni curAni;

	private eBlobAni lastAni;

	public BlobAni()
	{
		this.crossFadeTime = 0.2F;
		this.run = "run";
		this.jump = "jump";
		this.shoot = "shoot";
		this.bounceHeight = 0.05F;
		this.bounceDur = 2.5F;
		this.curAni = eBlobAni.idle;
		this.lastAni = eBlobAni.idle;
	}

	public void Start()
	{
		this.InitAnimations();
		// One base height per blobbyBack entry, kept in step with that array, so LateUpdate
		// offsets from the rest pose instead of adding to the last frame's offset.
		this.startBackYPos = new float[this.blobbyBack.Length];
		for (int i = 0; i < this.startBackYPos.Length; i = checked(i + 1))
		{
			this.startBackYPos[i] = this.blobbyBack[i].localPosition.y;
		}
	}

	public void OnEnable()
	{
		base.animation.Stop();
		this.InitAnimations();
	}

	public void InitAnimations()
	{
		base.animation[this.shoot].wrapMode = UnityEngine.WrapMode.Once;
		base.animation[this.shoot].speed = 3.0F;
		base.animation[this.jump].wrapMode = UnityEngine.WrapMode.Once;
		base.animation[this.run].speed = 1.5F;
	}

	public void Run()
	{
		base.animation.CrossFade(this.run, this.crossFadeTime);
		this.curAni = this.lastAni = eBlobAni.run;
	}

	public void Jump()
	{
		base.animation.Stop();
		base.animation.CrossFade(this.jump, 0f);
		this.curAni = this.lastAni = eBlobAni.jump;
	}

	public void Shoot()
	{
		base.animation.Stop();
		base.animation.CrossFade(this.shoot, this.crossFadeTime);
		this.curAni = this.lastAni = eBlobAni.shoot;
	}

	public void Idle()
	{
		base.animation.Stop();
		// Poses the model at the first frame of the run clip so it stands still rather than
		// freezing mid-stride.
		base.gameObject.SampleAnimation(base.animation[this.run].clip, 0f);
		this.curAni = this.lastAni = eBlobAni.idle;
	}

	public void Update()
	{
		if (this.lastAni != this.curAni) 
		{
			eBlobAni requestedAni = this.curAni;
			if (requestedAni == eBlobAni.idle) 
			{
				this.Idle();
			}
			else if (requestedAni == eBlobAni.jump) 
			{
				this.Jump();
			}
			else if (requestedAni == eBlobAni.run) 
			{
				this.Run();
			}
			else if (requestedAni == eBlobAni.shoot) 
			{
				this.Shoot();
			}
		}
	}

	public void LateUpdate()
	{
		for (int i = 0; i < this.blobbyBack.Length; i = checked(i + 1))
		{
			float baseY = this.startBackYPos[i];
			float[] sinTable = FastSinTable.sinTable;
			// The index scales bounceDelta from 0..bounceDur into 0..180. With bounceDur 2.5 and
			// bounceDelta 1.25 the index is 90, and that table entry is multiplied by
			// bounceHeight.
			float newY = baseY + this.bounceHeight * sinTable[Boo.Lang.Runtime.RuntimeServices.NormalizeArrayIndex(sinTable, (int)(this.bounceDelta * (180.0F / this.bounceDur)))];
			UnityEngine.Vector3 backPos = this.blobbyBack[i].localPosition;
			backPos.y = newY;
			this.blobbyBack[i].localPosition = backPos;
			this.bounceDelta += UnityEngine.Time.deltaTime;
			if (this.bounceDelta > this.bounceDur) 
			{
				this.bounceDelta -= this.bounceDur;
			}
		}
	}

	public void Main()
	{
	}
}
