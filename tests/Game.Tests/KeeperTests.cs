/*
 * Checks the goalkeepers and referees as they follow the ball, step out, kick, jump, whistle and
 * carry attached objects. Figure builds a stadium-style body with a head chain
 * spine/back/neck/head, and Keeper puts a GoalKeeper on one at the left goal line. Each test
 * places the ball with zero velocity, advances frames and checks position, yaw, animation state
 * and the attached hat, shadow, whistle or cloth. Some parts run a second time on a client, where
 * the server-only actions must not happen.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class KeeperTests
{
	public KeeperTests()
	{
		World.Reset();
	}

	/// <summary>
	/// A figure as the stadium builds one, with the head parts of a keeper.
	/// </summary>
	static GameObject Figure(Vector3 position, float yaw)
	{
		GameObject figure = Scenes.Figure("figure", position, yaw);
		// Whistle tests need a clip on the figure's audio source.
		figure.audio.clip = new AudioClip("whistle", 0.6f);
		// The nested Part calls build the spine/back/neck/head chain and place the head 2 units
		// up, where the Hat check looks for it.
		Scenes.Part("head", Scenes.Part("neck", Scenes.Part("back", Scenes.Part("spine", figure)))).transform.localPosition = new Vector3(0f, 2f, 0f);
		return figure;
	}

	static GoalKeeper Keeper()
	{
		var keeper = Figure(new Vector3(-25f, 0f, 0f), 90f).AddComponent<GoalKeeper>();
		// The hat prefab is instantiated by the keeper and read back through its private "myHat"
		// field.
		keeper.hat = PlayerLoop.Prefab(new GameObject("hat"));
		return keeper;
	}

	static void Ball(float x, float y, float z)
	{
		Global.football.position = new Vector3(x, y, z);
		// Clears the velocity so the keeper reacts to a ball that is standing still.
		Global.football.rigidbody.velocity = Vector3.zero;
	}

	static float Yaw(Vector3 from, Vector3 to)
	{
		return Quaternion.LookRotation(to - from).eulerAngles.y;
	}

	static void Hat(Component keeper, Transform hat)
	{
		Transform head = keeper.transform.Find("spine/back/neck/head");
		// The hat sits half a unit below the head and faces the same way as the head.
		Assert.Equal(head.position - new Vector3(0f, 0.5f, 0f), hat.position);
		Assert.Equal(head.forward, hat.forward, new VectorComparer());
	}

	[Fact]
	public void SecondKeeperFollowsTheLineComesOutRunsToTheShotAndCarriesItsHat()
	{
		World.Stadium(true);
		var keeper = GameObject.Find("GoalKeeperLeft").GetComponent<GoalKeeper2>();
		Transform t = keeper.transform;
		keeper.speed = 5f;
		keeper.comeOutDist = 6f;
		Ball(-15f, 0f, 2f);
		World.Frames(40);
		// With the ball at z = 2, the keeper stays on the line at x = −25 and moves towards z = 2
		// without quite reaching it.
		Assert.Equal(new Vector3(-25f, 0f, 2f * (1f - 104f / 625f)), t.position, new VectorComparer());

		Ball(10f, 0f, 0f);
		World.Frames(20);
		Assert.Equal(new Vector3(-25f, 0f, 0f), t.position);
		Ball(-20f, 0f, 0f);
		World.Frames(25);
		// A ball at x = −20 is close enough for the keeper to come out to x = −22.5.
		Assert.Equal(-22.5f, t.position.x, 2);

		Ball(-21f, 0f, 2f);
		Global.football.rigidbody.velocity = new Vector3(-8f, 0f, -2f);
		World.Frames(40);
		// A shot heading for the goal draws the keeper to z = 1, facing the ball. The hat and
		// shadow move with it.
		Assert.Equal(new Vector3(-25f, 0f, 1f), t.position, new VectorComparer());
		Assert.Equal(Yaw(t.position, Global.football.position), t.eulerAngles.y, 1.0);
		Hat(keeper, World.Field<Transform>(keeper, "myHat"));
		Assert.Equal(new Vector3(t.position.x, 0.1f, t.position.z), World.Field<Transform>(keeper, "shadowPlane").position);
	}

	[Fact]
	public void SecondKeeperChangesItsBehaviourAtRandomOnTheServerAndTheClientsTakeIt()
	{
		World.Stadium(true);
		var keeper = GameObject.Find("GoalKeeperLeft").GetComponent<GoalKeeper2>();
		// Creating the keeper on the server sends exactly one sync call to the other players,
		// carrying its start position and the four values it rolled.
		var sync = Network.sent.Single(c => c.view == keeper.networkView && c.method == "SyncGoalKeeperBehaviour");
		Assert.Equal(RPCMode.Others, sync.target);
		Assert.Equal(new object[] { new Vector3(-25f, 0f, 0f), keeper.speed, keeper.jumpOnBallY, keeper.comeOutDist, keeper.shootForce }, sync.args);
		// The allowed ranges are centred on 5, 2.4, 6 and 400.
		Assert.InRange(keeper.speed, 4.5f, 5.5f);
		Assert.InRange(keeper.jumpOnBallY, 2.04f, 2.76f);
		Assert.InRange(keeper.comeOutDist, 4.8f, 7.2f);
		Assert.InRange(keeper.shootForce, 320f, 480f);
		Assert.InRange(World.Field<float>(keeper, "updateRandomBehaviourTime"), 10f, 30.1f);

		World.Reset();
		World.Stadium(false);
		World.RemoteBall();
		keeper = GameObject.Find("GoalKeeperLeft").GetComponent<GoalKeeper2>();
		World.Rpc(keeper, "SyncGoalKeeperBehaviour", new Vector3(-24f, 0f, 1f), 5.5f, 2f, 7f, 450f);
		// On the client the RPC moves the keeper at once, and the values are applied within 5
		// frames. The client never sends its own sync.
		Assert.Equal(new Vector3(-24f, 0f, 1f), keeper.transform.position);
		World.Frames(5);
		Assert.Equal(new[] { 5.5f, 2f, 7f, 450f }, new[] { keeper.speed, keeper.jumpOnBallY, keeper.comeOutDist, keeper.shootForce });
		Assert.DoesNotContain(Network.sent, c => c.method == "SyncGoalKeeperBehaviour");
	}

	[Fact]
	public void KeeperFollowsStepsOutKicksOnTheServerJumpsAndTurnsBack()
	{
		World.Stadium(true);
		GameObject.Find("GoalKeeperLeft").GetComponent<GoalKeeper2>().enabled = false;
		GoalKeeper keeper = Keeper();
		Transform t = keeper.transform;
		Ball(-15f, 0.4f, 2f);
		World.Frames(30);
		// The plain keeper tracks the ball's z and moves slightly off the line towards it.
		Assert.Equal(new Vector3(-25f + 0.375f * 0.375f, 0f, 2f), t.position, new VectorComparer());
		Ball(-15f, 0.4f, 2f);
		Global.football.rigidbody.velocity = new Vector3(-1f, 0f, 0f);
		World.Frames(10);
		Assert.Equal(2f, t.position.z, 2);
		Ball(-15f, 0.4f, 9f);
		World.Frames(30);
		// A ball far to the side at z = 9 only draws the keeper to z = 3.2. It faces the ball's
		// ground point 0.4 lower.
		Assert.Equal(new Vector3(-25f, 0f, 3.2f), t.position, new VectorComparer());
		Assert.Equal(Yaw(t.position, Global.football.position - new Vector3(0f, 0.4f, 0f)), t.eulerAngles.y, 1.0);
		Hat(keeper, World.Field<Transform>(keeper, "myHat"));

		Ball(20f, 0.4f, 0f);
		World.Frames(10);
		// With the ball at the far end, the keeper turns back to 90° and stops animating.
		Assert.Equal(90f, t.eulerAngles.y, 1);
		Assert.False(keeper.animation.isPlaying);
		Ball(-23.8f, 0.4f, 3.2f);
		World.Frames(1);
		Vector3 kick = Global.football.rigidbody.velocity;
		// A ball right at the keeper is kicked up and away from the goal at a speed of 8 to 11,
		// and the shoot animation plays.
		Assert.InRange(kick.magnitude, 8f, 11f);
		Assert.True(kick.x > 0f && kick.y > 0f);
		Assert.True(keeper.animation.IsPlaying("shoot"));
		World.Frames(20);
		Assert.Equal(kick, Global.football.rigidbody.velocity);

		Ball(-22f, 3f, 3.2f);
		World.Frames(45);
		// A high ball at y = 3 makes the keeper jump to 2.5. Once the ball is low again, the
		// keeper lands at 0.
		Assert.Equal(2.5f, t.position.y, 2);
		Assert.True(keeper.animation.IsPlaying("jump"));
		Ball(-22f, 0.4f, 3.2f);
		World.Frames(46);
		Assert.Equal(0f, t.position.y, 2);

		World.Reset();
		World.Stadium(false);
		World.RemoteBall().GetComponent<FootballBehaviour>().enabled = false;
		keeper = Keeper();
		Global.football.position = new Vector3(-23.5f, 0.4f, 0f);
		World.Frames(30);
		// On a client the keeper moves to x = −24 but does not kick.
		Assert.Equal(-24f, keeper.transform.position.x, 3);
		Assert.False(keeper.animation.IsPlaying("shoot"));
	}

	[Fact]
	public void RefereesKeepTheirPlaceWatchTheBallAndJumpAfterTheWhistle()
	{
		World.Stadium(true);
		var blob = World.Find<Referee>().refAI;
		Transform t = blob.transform;
		t.position = new Vector3(-4f, 0f, -4f);
		Ball(1f, 0f, 0f);
		World.Frames(30);
		Assert.True(blob.animation.IsPlaying("run"));
		World.Frames(50);
		// The referee runs and then stops 1.5 to 2 units from a point beside the field, facing the
		// ball.
		Assert.InRange((t.position - new Vector3(-9.19f, 0f, -7.71f)).magnitude, 1.5f, 2f);
		Assert.False(blob.animation.isPlaying);
		Assert.Equal(Yaw(t.position, Global.football.position), t.eulerAngles.y, 1.0);

		var referee = Figure(new Vector3(5f, 0f, 3f), 0f).AddComponent<RefereeFollowBall>();
		referee.whistlePrefab = PlayerLoop.Prefab(new GameObject("whistle"));
		referee.clothPrefab = PlayerLoop.Prefab(new GameObject("cloth"));
		Ball(5f, 0f, 0f);
		World.Frames(150);
		// RefereeFollowBall settles 8 to 12 units from the ball, stops animating and faces it.
		Assert.InRange((referee.transform.position - Global.football.position).magnitude, 8f, 12f);
		Assert.False(referee.animation.isPlaying);
		Assert.Equal(Yaw(referee.transform.position, Global.football.position), referee.transform.eulerAngles.y, 1.0);

		foreach (MonoBehaviour r in new MonoBehaviour[] { blob, referee })
		{
			Vector3 at = r.transform.position;
			// A whistle plays the sound and makes the figure jump to height 2, with the whistle at
			// its position. The cloth is 0.1 higher for the field referee and level for the other
			// one. 24 frames later the figure is back where it started.
			r.SendMessage("Whistle");
			World.Frames(22);
			Assert.True(r.audio.isPlaying);
			Assert.Equal(2f, r.transform.position.y, 1);
			Assert.Equal(r.transform.position, World.Field<Transform>(r, "whistle").position);
			Assert.Equal(r == blob ? 0.1f : 0f, World.Field<Transform>(r, "cloth").position.y - r.transform.position.y, 4);
			World.Frames(24);
			Assert.Equal(at, r.transform.position, new VectorComparer());
		}
		// The field referee's shadow lies under it at height 0.02.
		Assert.Equal(new Vector3(t.position.x, 0.02f, t.position.z), World.Field<Transform>(blob, "shadowPlane").position);
	}
}
