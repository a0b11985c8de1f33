/*
 * Runs an enemy that stands up facing the player, then hands chasing to a SonarMovement component,
 * and dies after enough collisions or on damage. Start finds the root Player object and starts the
 * standup clip. LateUpdate turns the enemy toward the player over one second and schedules sonar
 * activation, which Update then carries out, marking the attack as started. collision counts hits
 * with a cooldown, and Idle and ApplyDamage raise the count to maxCollisions so that their
 * collision call destroys the enemy.
 */
using System;

[Serializable]
public class fakeBoxAttack : UnityEngine.MonoBehaviour
{
	public UnityEngine.AudioClip awakeSound;

	public UnityEngine.AudioClip runSound;

	public UnityEngine.AudioClip dieSound;

	public UnityEngine.GameObject effectPrefab;

	public UnityEngine.GameObject effectPrefab2;

	public UnityEngine.GameObject effectPrefab3;

	public int damage;

	public int maxCollisions;

	public UnityEngine.GameObject bonusPrefab;

	private UnityEngine.Transform target;

	private UnityEngine.Quaternion startRot;

	private UnityEngine.Quaternion targetRot;

	private float elapsedTime;

	private bool standingUp;

	private float activateSonarTime;

	private int deathColCount;

	private float ignoreCollisionTimer;

	private float ignoColTime;

	private bool hurtTrigger;

	private SonarMovement sonar;

	private bool deathTrigger;

	private bool boxAttacks;

	public fakeBoxAttack()
	{
		this.damage = 5;
		this.maxCollisions = 5;
		this.elapsedTime = 0.0f;
		this.standingUp = true;
		this.activateSonarTime = -1.0f;
		this.deathColCount = 0;
		this.ignoreCollisionTimer = -1.0f;
		this.ignoColTime = 1.0f;
		this.hurtTrigger = false;
		this.deathTrigger = false;
		this.boxAttacks = false;
	}

	public void Start()
	{
		this.sonar = (SonarMovement)this.GetComponent(typeof(SonarMovement));
		UnityEngine.GameObject player = UnityEngine.GameObject.Find("/Player");
		this.target = player != null ? player.transform : null;
		if (!this.target) 
		{
			UnityEngine.Debug.Log("couldnt find player in scene");
			// Only this component is destroyed; the GameObject stays in the scene.
			UnityEngine.Object.Destroy(this);
			return;
		}
		this.startRot = base.transform.rotation;
		UnityEngine.Vector3 dir = this.target.position - base.transform.position;
		this.targetRot = UnityEngine.Quaternion.LookRotation(dir);
		UnityEngine.AnimationState standupState = base.animation["standup"];
		standupState.wrapMode = UnityEngine.WrapMode.Once;
		base.animation.CrossFade("standup", 0.3F);
		SoundManager.CreateSound(this.awakeSound, base.transform.position, false);
	}

	public void Run()
	{
		base.animation.CrossFade("run", 0.5F);
	}

	public void Idle()
	{
		base.animation.CrossFade("idle", 0.5F);
		if (!this.hurtTrigger) 
		{
			this.hurtTrigger = true;
			// hurtTrigger makes sure the player is damaged at most once, even if Idle is called
			// again.
			this.target.SendMessage("ApplyDamage", this.damage);
		}
		// Setting the count to maxCollisions and clearing the cooldown makes the following
		// collision call take the death branch at once, unless death has already started.
		this.deathColCount = this.maxCollisions;
		this.ignoreCollisionTimer = 0.0f;
		this.collision();
	}

	public void collision()
	{
		if (UnityEngine.Time.time < this.ignoreCollisionTimer || this.deathTrigger) 
		{
			return;
		}
		// With maxCollisions 5, five calls at least ignoColTime (1 s) apart are absorbed and the
		// sixth kills. Calls inside the cooldown are ignored without counting.
		if (this.deathColCount < this.maxCollisions) 
		{
			this.ignoreCollisionTimer = UnityEngine.Time.time + this.ignoColTime;
			this.deathColCount = checked(this.deathColCount + 1);
		}
		else
		{
			this.deathTrigger = true;
			if (this.effectPrefab) 
			{
				UnityEngine.Object.Instantiate(this.effectPrefab, base.transform.position + UnityEngine.Vector3.up * 0.3F, UnityEngine.Quaternion.identity);
			}
			if (this.effectPrefab2) 
			{
				UnityEngine.Object.Instantiate(this.effectPrefab2, base.transform.position + UnityEngine.Vector3.up * 0.3F, UnityEngine.Quaternion.identity);
			}
			if (this.effectPrefab3) 
			{
				UnityEngine.Object.Instantiate(this.effectPrefab3, base.transform.position + UnityEngine.Vector3.up * 0.3F, UnityEngine.Quaternion.identity);
			}
			SoundManager.CreateSound(this.dieSound, base.transform.position, true);
			// Hides the first child renderer found so the box vanishes this frame, since Destroy
			// takes effect only later in the frame.
			UnityEngine.Renderer renderer = (UnityEngine.Renderer)this.GetComponentInChildren(typeof(UnityEngine.Renderer));
			if (renderer) 
			{
				renderer.enabled = false;
			}
			if (this.bonusPrefab) 
			{
				UnityEngine.Object.Instantiate(this.bonusPrefab, base.transform.position + UnityEngine.Vector3.up * 0.3F, UnityEngine.Quaternion.identity);
			}
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	public void LateUpdate()
	{
		if (this.standingUp) 
		{
			this.elapsedTime += UnityEngine.Time.deltaTime;
			// elapsedTime is used directly as the lerp fraction, so the turn toward the player
			// takes one second.
			base.transform.rotation = UnityEngine.Quaternion.Lerp(this.startRot, this.targetRot, this.elapsedTime);
			if (this.elapsedTime > 1) 
			{
				this.standingUp = false;
				// Scheduling activation at the current time lets Update enable the sonar on a
				// later frame, once Time.time has moved past it; the -1 default keeps it off until
				// then.
				this.activateSonarTime = UnityEngine.Time.time;
				this.playSound(this.runSound, true);
			}
		}
	}

	public void playSound(UnityEngine.AudioClip sclip, bool sloop)
	{
		if (base.audio && sclip) 
		{
			base.audio.Stop();
			base.audio.loop = sloop;
			base.audio.clip = sclip;
			base.audio.Play();
		}
	}

	public void Update()
	{
		// While attacking and alive, this flips sonar.enabled every frame: an enabled sonar is
		// switched off and a disabled one is switched back on.
		if (this.sonar.enabled) 
		{
			this.sonar.enabled = false;
		}
		else if (!this.sonar.enabled && this.boxAttacks && !this.deathTrigger)
		{
			this.sonar.enabled = true;
		}
		if (UnityEngine.Time.time > this.activateSonarTime && this.activateSonarTime > 0f)
		{
			if (this.sonar) 
			{
				this.sonar.target = this.target;
				this.sonar.enabled = true;
			}
			this.boxAttacks = true;
			this.activateSonarTime = -1.0f;
		}
	}

	public void ApplyDamage(float damageValue)
	{
		if (this.sonar) 
		{
			this.sonar.enabled = false;
		}
		this.deathColCount = this.maxCollisions;
		this.ignoreCollisionTimer = 0.0f;
		this.collision();
	}

	public void Main()
	{
	}
}
