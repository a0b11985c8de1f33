/*
 * Checks the stadium objects that follow the ball, the players or the camera, by driving them in
 * the test world and reading back positions, audio, particles and network calls. Each test resets
 * the world, builds a server, client or dedicated stadium, then sets ball or input state and
 * advances frames before asserting. The default frame length of 0.02 s, shown by the frame-rate
 * check in HelperTests, turns frame counts into seconds: for example, 50 frames is one second.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FieldTests
{
	public FieldTests()
	{
		World.Reset();
	}

	static int Count(string name)
	{
		// Counts live game objects by exact name. Clones carry the "(Clone)" suffix.
		return Object.FindObjectsOfType(typeof(GameObject)).Count(o => o.name == name);
	}

	[Fact]
	public void BallCountsPossessionSoundsParticlesShadowAndTrail()
	{
		World.Stadium(true);
		GameObject ball = Global.football.gameObject;
		Global.football.position = new Vector3(-5f, 1f, 0f);
		World.Frames(50);
		// After 50 frames with the ball at x = −5, team A is credited with about one second of
		// possession and team B with none.
		Assert.Equal(1f, Statistic.ballPosATime, 1);
		Assert.Equal(0f, Statistic.ballPosBTime);

		var post = new GameObject("post") { layer = 13 };
		// Layer 13 is treated as a goal post here: the hit creates a "sound_post" object at the
		// scene root.
		ball.SendMessage("OnCollisionEnter", new Collision { gameObject = post, relativeVelocity = new Vector3(10f, 0f, 0f) });
		Assert.NotNull(GameObject.Find("/sound_post"));
		var blob = new GameObject("blob") { layer = 8 };
		// A layer 8 object owned by network player 3 stands in as a blob. Touching it records that
		// player as the last one on the ball and slows the ball from 5 to 1 along x.
		blob.AddComponent<NetworkView>().owner = new NetworkPlayer(3);
		ball.rigidbody.velocity = new Vector3(5f, 0f, 0f);
		ball.SendMessage("OnCollisionEnter", new Collision { gameObject = blob, relativeVelocity = new Vector3(1f, 0f, 0f) });
		Assert.Equal(new NetworkPlayer(3), Global.lastPlayerTouchingBall);
		Assert.Equal(1f, ball.rigidbody.velocity.x, 3);
		Assert.Contains(Network.sent, c => c.method == "CreateMetallImpactSound");
		Assert.Contains(Network.sent, c => c.method == "CreateBlubImpactSound");

		Global.football.position = new Vector3(0f, 2.5f, 0f);
		ball.rigidbody.velocity = new Vector3(10f, 0f, 0f);
		World.Frames(1);
		Assert.StartsWith("hit", ball.audio.clip.name);
		Assert.Equal(1, Count("spike(Clone)"));
		// At a speed of 10 the trail time is expected to be 100 × 0.0025 = 0.25.
		Assert.Equal(100f * 0.0025f, ball.GetComponent<TrailRenderer>().time, 4);
		Transform shadow = World.Field<Transform>(ball.GetComponent<FootballBehaviour>(), "shadowPlane");
		// The shadow sits at y = 0.1 under the ball at height 2.5, and its scale is read as 2.25.
		Assert.Equal(new Vector3(0f, 0.1f, 0f), shadow.position);
		Assert.Equal(2.25f, shadow.localScale.x, 3);
		Global.football.position = new Vector3(0f, 0.2f, 0f);
		World.Frames(1);
		// A ball just above the grass, at y = 0.2, emits 5 grass particles in one frame.
		Assert.Equal(5, ball.transform.Find("GrassParticles").particleEmitter.emitted);
		Global.football.position = new Vector3(300f, 0.2f, 0f);
		World.Frames(1);
		// Far outside the field at x = 300, both the trail and the shadow are turned off.
		Assert.False(ball.GetComponent<TrailRenderer>().enabled || shadow.renderer.enabled);
		ball.rigidbody.velocity = new Vector3(30f, 0f, 40f);
		World.Frames(1);
		// A speed of 50 is clamped to 25 with the direction kept: (30, 0, 40) becomes (15, 0, 20).
		Assert.Equal(new Vector3(15f, 0f, 20f), ball.rigidbody.velocity);
	}

	[Fact]
	public void ClientBallMovesBetweenStatesThenExtrapolates()
	{
		World.Stadium(false);
		var ball = World.RemoteBall().GetComponent<FootballBehaviour>();
		var server = World.Find<InGameMenu>().footballPrefab.GetComponent<FootballBehaviour>();
		server.rigidbody.velocity = new Vector3(20f, 0f, 0f);
		World.Frames(10);
		// Sends two serialized server states, x = 0 aged 0.1 s and x = 2 aged 0 s, through a
		// copied BitStream into the client ball.
		foreach (var (x, age) in new[] { (0f, 0.1), (2f, 0.0) })
		{
			var stream = new BitStream();
			server.transform.position = new Vector3(x, 1f, 0f);
			server.OnSerializeNetworkView(stream, new NetworkMessageInfo());
			ball.OnSerializeNetworkView(new BitStream(stream), new NetworkMessageInfo { timestamp = Network.time - age });
		}
		World.Frames(1);
		// One frame later the client is between the states at about 1.2. Four frames later it is
		// at 3.2, past the newest state at 2, so it is extrapolating.
		Assert.Equal(1.2f, ball.transform.position.x, 2);
		World.Frames(4);
		Assert.Equal(3.2f, ball.transform.position.x, 2);
	}

	[Fact]
	public void CameraFollowsItsTargetPulledTowardsTheBall()
	{
		GameObject blob = World.Player("Join Green", new Vector3(10f, 0f, 0f), new Vector3(0f, 1f, 0f));
		var cam = World.Find<CamFollow>();
		cam.ResetView();
		// ResetView puts the camera at (10, 2, −4), against the blob at x = 10.
		Assert.Equal(new Vector3(10f, 2f, -4f), cam.transform.position);
		World.Frames(50);
		Assert.Equal(8f, cam.transform.position.x, 1);
		// After 50 frames the camera has moved to about x = 8 and looks along (0, −1, 2)
		// normalised.
		Assert.Equal(new Vector3(0f, -0.447f, 0.894f), cam.transform.forward, new VectorComparer());

		Global.football.position = new Vector3(10f, 1f, -300f);
		Device.SetAxis("Vertical", 1f);
		Device.Press("Sprint");
		World.Frames(100);
		Assert.InRange(blob.transform.position.z, 15f, 30f);
		// With the ball 300 units away, the camera's look-at point stays within 2 units of the
		// running blob.
		Assert.InRange((World.Field<Vector3>(cam, "lastLookAtPos") - blob.transform.position).magnitude, 0f, 2f);
	}

	[Fact]
	public void SpectatorCameraFliesInsideTheFieldBox()
	{
		World.Stadium(true);
		Global.showIngameMenu = false;
		var cam = World.Find<CamFollow>();
		Vector3 start = cam.transform.position = new Vector3(0f, 10f, -20f);
		Device.SetAxis("Vertical", 1f);
		World.Frames(50);
		// With the menu hidden and forward input held for 50 frames, the camera moves cam.speed
		// units, which is one second of flight.
		Assert.Equal(cam.speed, (cam.transform.position - start).magnitude, 1);
		cam.transform.position = new Vector3(40f, 30f, 21.9f);
		World.Frames(10);
		// Starting outside the box, the camera ends up at (30, 20, 22). x and y are clamped to 30
		// and 20, and z has moved from 21.9 to 22.
		Assert.Equal(new Vector3(30f, 20f, 22f), cam.transform.position);
		Device.SetAxis("Vertical", 0f);
		// 18 units of mouse X in one frame turn the camera to a yaw of 90°. Showing the menu
		// afterwards leaves the yaw unchanged.
		Device.SetAxis("Mouse X", 18f);
		World.Frames(1);
		Assert.Equal(90f, cam.transform.eulerAngles.y, 1);
		Global.showIngameMenu = true;
		World.Frames(1);
		Assert.Equal(90f, cam.transform.eulerAngles.y, 1);
	}

	[Fact]
	public void DedicatedServerCameraSeesNothing()
	{
		World.Stadium(true, true);
		Camera cam = Camera.main;
		// The far plane is only 0.1 beyond the near plane, and the dedServerCamPlane child lies
		// halfway between the two.
		Assert.Equal(cam.nearClipPlane + 0.1f, cam.farClipPlane, 4);
		Assert.Equal(cam.transform.position + cam.transform.forward * (cam.nearClipPlane + 0.05f), cam.transform.Find("dedServerCamPlane").position);
		Assert.Null(GameObject.Find("/updateHUD"));
	}

	[Fact]
	public void CrosshairFollowsTheMouseForTeamPlayersAndAimLineShowsFarAway()
	{
		World.Stadium(true);
		Transform cursor = Global.cursor;
		Global.showIngameMenu = false;
		World.Frames(1);
		// With the menu hidden and no player joined, the cursor is parked 1000 units below the
		// field.
		Assert.Equal(-1000f, cursor.position.y);
		Global.showIngameMenu = true;
		World.Click("Join Green");
		Global.myPlayer.transform.position = Vector3.zero;
		Global.aimhelp = true;
		Device.SetMouse(new Vector3(400f, 300f, 0f));
		World.Frames(60);
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		// Intersects the mouse ray with the plane y = 0. The cursor should be at that point,
		// raised to y = 0.1.
		Vector3 hit = ray.origin + ray.direction * (-ray.origin.y / ray.direction.y);
		Assert.Equal(new Vector3(hit.x, 0.1f, hit.z), cursor.position);
		var line = cursor.GetComponent<LineRenderer>();
		Assert.False(line.enabled);
		Device.SetMouse(new Vector3(400f, 450f, 0f));
		World.Frames(2);
		Assert.True(line.enabled);
		// With the mouse further up the screen the aim line is shown, and its second point is at
		// height 0.05.
		Assert.Equal(0.05f, line.positions[1].y);
	}

	[Fact]
	public void CrowdVolumeAndPhotoFlashes()
	{
		World.Stadium(true);
		var crowd = World.Find<Crowd>();
		crowd.photoFlash.GetComponent<FlyAndDie>().deleteTimeOut = 100f;
		Global.football.position = new Vector3(-12.5f, 1f, 0f);
		World.Frames(100);
		// With the ball at x = −12.5 the crowd volume is 0.5, and 1 to 5 photo flashes appear over
		// 100 frames.
		Assert.Equal(0.5f, crowd.audio.volume, 3);
		Assert.InRange(Count("photoFlash(Clone)"), 1, 5);
		Global.football.position = new Vector3(30f, 1f, 0f);
		Statistic.goalsA = 1;
		World.Frames(100);
		Assert.Equal(0.2f, crowd.audio.volume, 3);
		// After a goal with the ball at x = 30, the volume drops to 0.2 and 12 to 30 flashes
		// appear.
		Assert.InRange(Count("photoFlash(Clone)"), 12, 30);
		Assert.NotNull(GameObject.Find("/sound_goal"));
	}
}

/// <summary>
/// Compares vectors with a tolerance of 0.01. GetHashCode returns 0 for every vector, so the hash
/// never separates two vectors and Equals decides every comparison.
/// </summary>
class VectorComparer : System.Collections.Generic.IEqualityComparer<Vector3>
{
	public bool Equals(Vector3 a, Vector3 b)
	{
		return (a - b).magnitude < 0.01f;
	}

	public int GetHashCode(Vector3 v)
	{
		return 0;
	}
}
