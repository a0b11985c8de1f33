/*
 * Checks the creature scripts frame by frame through the World helper: path following, sonar
 * steering, the box enemy's attack and death, NPC damage and network sync, gravity, circling and
 * the first-person walker. Scripts report to their object by messages, which the Heard component
 * records in order as one string. Helpers build each creature and turn plain objects into prefabs
 * with PlayerLoop.Prefab, so only Instantiate's clones are in the scene for GameObject.Find.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CreatureTests
{
	public CreatureTests()
	{
		World.Reset();
	}

	/// <summary>
	/// Appends each message it gets, with its argument, in arrival order; the methods can be
	/// private because PlayerLoop.Call also finds non-public methods by name.
	/// </summary>
	public class Heard : MonoBehaviour
	{
		public string said = "";
		void Run() { said += "Run "; }
		void Collide() { said += "Collide "; }
		void Idle(bool v) { said += "Idle " + v + " "; }
		void GetHit(int v) { said += "GetHit " + v + " "; }
		void Die(int v) { said += "Die " + v + " "; }
		void ApplyDamage(int v) { said += "ApplyDamage " + v + " "; }
	}

	static void Near(Vector3 expected, Vector3 actual)
	{
		Assert.InRange((expected - actual).magnitude, 0f, 0.001f);
	}

	static Animation Clips(string name, params string[] clips)
	{
		var anim = World.Add<Animation>(name, Vector3.zero);
		foreach (string clip in clips)
		{
			anim.AddClip(new AnimationClip(clip, 0.5f), clip);
		}
		return anim;
	}

	static PathManager Path(GameObject target, params Vector3[] points)
	{
		var path = World.Add<PathManager>("path", Vector3.zero);
		for (int i = 0; i < points.Length; i++)
		{
			var point = new GameObject("Waypoint" + i);
			point.transform.position = points[i];
			point.transform.parent = path.transform;
		}
		path.target = target;
		return path;
	}

	[Fact]
	public void PathClimbsAlongTheLegFreezesGoesLoopsAndEnds()
	{
		Animation anim = Clips("walker", "walk", "idle");
		Transform walker = anim.transform;
		var top = new Vector3(0f, 2f, 4f);
		PathManager path = Path(anim.gameObject, new Vector3(0f, 0f, -1f), top);
		path.targetAnimation = anim;
		path.speed = 5f;
		path.ignoreY = false;
		World.Frames(1);
		// After one frame the walker is 0.1 along z from the first waypoint toward the second,
		// with walk playing.
		Assert.Equal(new Vector3(0f, 0f, -0.9f), walker.position);
		Assert.True(anim.IsPlaying("walk"));
		float d = Vector3.Distance(walker.position, top);
		World.Frames(1);
		// The leg from (0,0,-1) to top is √(2²+5²) = √29 long, so this is the height at the point
		// on that leg whose distance to top equals d, the distance measured after the first frame.
		Assert.Equal(2f * (1f - d / (float) System.Math.Sqrt(29.0)), walker.position.y, 4);
		path.Freeze();
		World.Frames(5);
		Assert.True(anim.IsPlaying("idle"));
		// While frozen, idle plays and z stays at -0.8 for five frames.
		Assert.Equal(-0.8f, walker.position.z, 4);
		path.Go();
		World.Frames(50);
		// After 50 more frames the looping path is back at waypoint 0.
		Assert.Equal(0, World.Field<int>(path, "curWP"));
		path.OnDrawGizmos();
		Assert.Equal(2, Gizmos.drawn.Count(g => g.EndsWith("waypoint.png")));

		var free = Path(new GameObject("free"), top);
		free.beamToFirstPoint = false;
		free.ignoreY = false;
		World.Frames(2);
		// Without beamToFirstPoint the target starts at the origin, not on the point, and has
		// risen only 0.004 to 0.006 after two frames.
		Assert.InRange(free.target.transform.position.y, 0.004f, 0.006f);

		var last = Path(new GameObject("last"), new Vector3(3f, 0f, 0f));
		last.loopPath = false;
		last.delPathFinderOnEnd = true;
		World.Frames(1);
		// The non-looping path with delPathFinderOnEnd is destroyed along with its target once it
		// reaches its one point, and both compare equal to null, while the first path remains.
		Assert.True(last == null && last.target == null && path != null);
	}

	[Fact]
	public void SonarSteersToItsTargetRunsAndIdlesOnceThere()
	{
		Transform goal = World.Add<BoxCollider>("goal", new Vector3(6f, 0f, 0f)).transform;
		var heard = World.Add<Heard>("mover", Vector3.zero);
		heard.gameObject.AddComponent<CharacterController>();
		heard.gameObject.AddComponent<SonarMovement>().target = goal;
		World.Frames(80);
		// The mover sends Run once, then Idle with true on arrival, and stops 0.9 to 1 from the
		// goal.
		Assert.Equal("Run Idle True ", heard.said);
		Assert.InRange(Vector3.Distance(heard.transform.position, goal.position), 0.9f, 1f);
	}

	[Fact]
	public void TiltedSonarCollidesWidensItsAnglesThenHalvesItsRay()
	{
		var heard = World.Add<Heard>("mover", Vector3.zero);
		var sonar = heard.gameObject.AddComponent<SonarMovement>();
		// Only the ground can block: any hit counts, and aimed at itself the sonar keeps the body's tilt.
		sonar.useCharController = false;
		sonar.slopeAngle = -1f;
		sonar.reachedDist = 0f;
		sonar.moveSpeed = 0f;
		sonar.target = sonar.transform;
		World.Frames(1);
		sonar.transform.rotation = Quaternion.Euler(60f, 0f, 0f);
		World.Frames(6);
		Assert.Equal("Run Collide ", heard.said);
		// After the collision, curAngle widens from 11 to 14 up to 22 to 28 over six more frames.
		Assert.InRange(World.Field<float>(sonar, "curAngle"), 11f, 14f);
		World.Frames(6);
		Assert.InRange(World.Field<float>(sonar, "curAngle"), 22f, 28f);
		World.Frames(90);
		Assert.Equal(7.5f, World.Field<float>(sonar, "curRayCastLen"));
	}

	static fakeBoxAttack Box()
	{
		Animation box = Clips("box", "standup", "run", "idle");
		// Turned 180° about y, the box faces -z, away from the player at z = 10.
		box.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
		GameObject go = box.gameObject;
		go.AddComponent<AudioSource>();
		go.AddComponent<CharacterController>();
		go.AddComponent<SonarMovement>();
		World.Add<MeshRenderer>("mesh", Vector3.zero).transform.parent = box.transform;
		var attack = go.AddComponent<fakeBoxAttack>();
		attack.awakeSound = new AudioClip("awake", 1f);
		attack.runSound = new AudioClip("run", 1f);
		attack.dieSound = new AudioClip("die", 1f);
		attack.effectPrefab = PlayerLoop.Prefab(new GameObject("smoke"));
		attack.bonusPrefab = PlayerLoop.Prefab(new GameObject("bonus"));
		return attack;
	}

	[Fact]
	public void BoxStandsUpChasesHurtsOnceAndDiesOnIdleOrSixthHit()
	{
		var player = World.Add<Heard>("Player", new Vector3(0f, 0f, 10f));
		fakeBoxAttack box = Box();
		World.Frames(1);
		Assert.True(box.animation.IsPlaying("standup"));
		Assert.NotNull(GameObject.Find("/sound_awake"));
		World.Frames(71);
		// 72 frames in, it has turned to face +z and stands at z = 1, with the run sound looping
		// and the run clip playing.
		Assert.Equal(new Vector3(0f, 0f, 1f), box.transform.forward);
		Assert.Equal(1f, box.transform.position.z, 2);
		Assert.True(box.audio.isPlaying && box.audio.loop && box.audio.clip.name == "run");
		Assert.True(box.animation.IsPlaying("run"));
		var mesh = box.GetComponentInChildren(typeof(Renderer)) as Renderer;
		// Runs at most 300 frames until the player hears anything, then one more.
		for (int i = 0; i < 300 && player.said == ""; i++)
		{
			World.Frames(1);
		}
		World.Frames(1);
		Assert.Equal("ApplyDamage 5 ", player.said);
		Assert.False(mesh.enabled);
		// The player gets one hit of 5 and the mesh is hidden; the box is destroyed, leaving smoke
		// and bonus clones and a sound_die object.
		Assert.True(box == null && GameObject.Find("smoke(Clone)") && GameObject.Find("bonus(Clone)") && GameObject.Find("sound_die"));

		player.transform.position = new Vector3(0f, 0f, 1000f);
		box = Box();
		for (int i = 0; i < 5; i++)
		{
			// With the player far away, five rounds of two collisions each, 51 frames apart, leave
			// the box alive; one more collision destroys it within a frame.
			box.SendMessage("collision");
			box.SendMessage("collision");
			World.Frames(51);
		}
		Assert.True(box);
		box.SendMessage("collision");
		World.Frames(1);
		Assert.True(box == null);
	}

	static NPC Npc(Vector3 at)
	{
		var npc = World.Add<NPC>("npc", at);
		npc.gameObject.AddComponent<NetworkView>();
		npc.bloodSplatter = PlayerLoop.Prefab(new GameObject("blood"));
		return npc;
	}

	[Fact]
	public void NpcBleedsGetsHitDiesAndSyncsItsState()
	{
		NPC npc = Npc(new Vector3(1f, 0f, 0f));
		var heard = npc.gameObject.AddComponent<Heard>();
		World.Frames(1);
		World.Rpc(npc, "GetHurt", 30, new Vector3(4f, 0f, 0f));
		// Health falls from 100 to 70, the blood clone appears one unit above the NPC, and the
		// attacker's position is kept.
		Assert.Equal(70, npc.health);
		Assert.Equal(new Vector3(1f, 1f, 0f), GameObject.Find("blood(Clone)").transform.position);
		Assert.Equal(new Vector3(4f, 0f, 0f), npc.GetAttackerPos());
		World.Rpc(npc, "GetHurt", 80, Vector3.zero);
		World.Rpc(npc, "BroadcastGetHit", 7);
		Assert.Equal("GetHit 30 Die 80 GetHit 7 ", heard.said);
		// Each GetHurt sends the splatter RPC and then the hit broadcast, or at 70 - 80 = -10 the
		// death broadcast; the later BroadcastGetHit only adds GetHit 7 locally.
		Assert.Equal(new[] { "CreateSplatterAndSavePos", "BroadcastGetHit", "CreateSplatterAndSavePos", "BroadcastDie" }, Network.sent.Select(c => c.method));

		NPC copy = Npc(Vector3.zero);
		copy.SendMessage("OnNetworkInstantiate", new NetworkMessageInfo());
		npc.curAni = 2;
		npc.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
		foreach (float x in new[] { 2f, 4f })
		{
			World.Frames(5);
			npc.transform.position = new Vector3(x, 0f, 0f);
			var stream = new BitStream();
			npc.OnSerializeNetworkView(stream, new NetworkMessageInfo());
			copy.OnSerializeNetworkView(new BitStream(stream), new NetworkMessageInfo());
		}
		World.Frames(3);
		// The copy gets two snapshots, x = 2 and then x = 4, five frames apart, and three frames
		// after the second it sits at x = 2.8 between them; health -10, curAni 2, layer 9 and yaw
		// 90 are read back too.
		Assert.Equal(2.8f, copy.transform.position.x, 3);
		Assert.True(copy.health == -10 && copy.curAni == 2 && copy.gameObject.layer == 9);
		Assert.Equal(90f, copy.transform.eulerAngles.y, 2);
	}

	static Transform Body(float y, float sync)
	{
		var gravity = World.Add<Gravity>("body", new Vector3(1f, y, 2f));
		gravity.syncIntervall = sync;
		return gravity.transform;
	}

	[Fact]
	public void GravityHoldsABodyAboveTheGroundOrLetsItFall()
	{
		Transform near = Body(8.8f, 0.01f), high = Body(20f, 0.01f), slow = Body(20f, 0.05f);
		World.Frames(1);
		Assert.Equal(new Vector3(1f, 1.1f, 2f), near.position);
		// The body at 8.8 is set to y = 1.1 at once. The others fall 8.91 times the elapsed time:
		// high by 0.02 each frame, slow in steps of 0.05, reaching 0.08 and 0.1 after four frames.
		Assert.Equal(20f - 8.91f * 0.02f, high.position.y, 4);
		Assert.Equal(20f - 8.91f * 0.05f, slow.position.y, 4);
		World.Frames(3);
		Assert.Equal(20f - 8.91f * 0.08f, high.position.y, 4);
		Assert.Equal(20f - 8.91f * 0.1f, slow.position.y, 4);
	}

	[Fact]
	public void GoRoundCirclesTheCentreStopsOnJumpAndThrowsBalls()
	{
		var round = World.Add<GoRound>("round", new Vector3(5f, 0f, 0f));
		round.gameObject.AddComponent<CharacterController>();
		round.rigidBodyBall = PlayerLoop.Prefab(World.Add<Rigidbody>("ball", Vector3.zero).gameObject);
		World.Frames(50);
		Vector3 p = round.transform.position;
		// After 50 frames it is still 5 from the centre and has moved round to z between 1.9 and
		// 2.
		Assert.Equal(5f, p.magnitude, 1);
		Assert.InRange(p.z, 1.9f, 2f);
		World.Key("Jump");
		World.Frames(5);
		// Jump halts the circling for five frames; after a second Jump the position has already
		// changed, with no Frames call between.
		Assert.Equal(p, round.transform.position);
		World.Key("Jump");
		Assert.NotEqual(p, round.transform.position);
		World.Key("Fire1");
		p = round.transform.position;
		var ball = GameObject.Find("ball(Clone)");
		Assert.Equal(p, ball.transform.position);
		// Fire1 spawns a ball clone at the creature with velocity -2 times its position, toward
		// and past the centre.
		Assert.Equal(p * -2f, ball.rigidbody.velocity);
	}

	[Fact]
	public void WalkerFallsLandsWalksWithTheAxesAndJumps()
	{
		var walker = World.Add<FPSWalker>("walker", new Vector3(0f, 2f, 0f)).transform;
		walker.rotation = Quaternion.Euler(0f, 90f, 0f);
		Device.SetAxis("Vertical", 1f);
		World.Frames(10);
		// Falling from y = 2 for ten frames while facing +x, the walker drops 0.44 and does not
		// move forward, though Vertical is 1.
		Assert.Equal(new Vector3(0f, 2f - 0.008f * 55f, 0f), walker.position);
		World.Frames(20);
		// Twenty frames later it is on the ground at x = 0.96.
		Near(new Vector3(0.96f, 0f, 0f), walker.position);
		World.Key("Jump");
		Device.SetAxis("Vertical", 0f);
		World.Frames(10);
		// Ten frames after Jump, with Vertical at 0, it has gone 1.32 further along x and is 1.232
		// up.
		Near(new Vector3(0.96f + 0.12f * 11f, 0.02f * 61.6f, 0f), walker.position);
	}
}
