/*
 * Checks how a blob is controlled and kept in sync: turning and running from the axes, sprint
 * stamina, jumping and heading, and server-side shots and dribbling. It also covers client kicks
 * sent as RPCs, the server's distance check, the setup of own and remote blobs, interpolation of
 * received states, and the server's speed log. World.Player takes a join button and two positions.
 * Movement tests pass away, which is far from the blob at the origin. Checks then run frames and
 * read positions, velocities, animations, Global and Statistic values or the log.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerTests
{
	readonly Vector3 away = new Vector3(0f, 1f, 15f);

	public PlayerTests()
	{
		World.Reset();
	}

	[Fact]
	public void AxesTurnTheBlobFirstThenMoveItAndTheAnimationsFollow()
	{
		GameObject blob = World.Player("Join Green", Vector3.zero, away);
		Device.SetAxis("Horizontal", 1f);
		World.Frames(3);
		// For the first three frames the blob only turns: x stays at 0 while run already plays. By
		// frame 60 it faces 90° and has moved 8 to 9 units.
		Assert.Equal(0f, blob.transform.position.x, 3);
		Assert.True(blob.GetComponent<Animation>().IsPlaying("run"));
		World.Frames(57);
		Assert.InRange(blob.transform.position.x, 8f, 9f);
		Assert.Equal(90f, blob.transform.eulerAngles.y, 1);

		// Releasing the axis stops the animations within two frames and leaves the state at idle.
		Device.SetAxis("Horizontal", 0f);
		World.Frames(2);
		Assert.False(blob.GetComponent<Animation>().isPlaying);
		Assert.Equal(eBlobAni.idle, blob.GetComponent<BlobAni>().curAni);
		// While chat is active the axis is ignored, so the position does not change.
		Global.inGameChatActive = true;
		Device.SetAxis("Horizontal", 1f);
		World.Frames(10);
		Assert.InRange(blob.transform.position.x, 8f, 9f);
	}

	[Fact]
	public void SprintCostsStaminaThatComesBackAfterASecond()
	{
		GameObject blob = World.Player("Join Green", Vector3.zero, away);
		Device.SetAxis("Vertical", 1f);
		Device.Press("Sprint");
		// Fifty frames of sprinting drop fitness to about 67. It then stays flat for 51 frames
		// after release and rises by about 3 over the next 50.
		World.Frames(50);
		Assert.InRange(blob.transform.position.z, 10.4f, 10.8f);
		Assert.InRange(Global.playerFitness, 66f, 68f);
		Device.Release("Sprint");
		World.Frames(51);
		Assert.InRange(Global.playerFitness, 66f, 68f);
		World.Frames(50);
		Assert.InRange(Global.playerFitness, 69f, 71f);
		var bar = (GUITexture) GameObject.Find("/updateHUD/fitnessBar").GetComponent(typeof(GUITexture));
		// The bar height follows fitness at 2 pixels per point, within 2 pixels: a fitness of 67
		// gives a height between 132 and 134.
		Assert.InRange(bar.pixelInset.height, 2f * Global.playerFitness - 2f, 2f * Global.playerFitness);
		Assert.True(bar.gameObject.active);
		World.Key("Esc");
		// Switching to spectator hides the fitness bar.
		World.Click("Join Specs");
		World.Frames(1);
		Assert.False(bar.gameObject.active);
	}

	[Fact]
	public void JumpFollowsTheArcAndHeadsTheBall()
	{
		GameObject blob = World.Player("Join Green", Vector3.zero, away);
		World.Frames(2);
		Device.Press("Jump");
		World.Frames(1);
		Device.Release("Jump");
		Assert.True(blob.GetComponent<Animation>().IsPlaying("jump"));
		World.Frames(15);
		// The jump peaks between 1.5 and 1.61 after 16 frames and is back on the ground after 36.
		Assert.InRange(blob.transform.position.y, 1.5f, 1.61f);
		World.Frames(20);
		Assert.Equal(0f, blob.transform.position.y, 1);

		Global.football.position = new Vector3(0f, 2f, 0.5f);
		World.Key("Jump");
		World.Frames(3);
		// A heading gives the ball a speed of 600 × 0.02 = 12 and counts one Team A contact.
		Assert.Equal(600f * 0.02f, Global.football.rigidbody.velocity.magnitude, 1);
		Assert.Equal(1, Statistic.teamAballContacts);
	}

	[Fact]
	public void ShootFlankAndDribbleAsServer()
	{
		GameObject blob = World.Player("Join Green", Vector3.zero, new Vector3(0f, 0.5f, 0.6f));
		Device.SetMouse(new Vector3(400f, 450f, 0f));
		World.Frames(3);
		Global.football.position = new Vector3(0f, 0.5f, 0.6f);
		Device.Press("Fire1");
		World.Frames(1);
		Device.Release("Fire1");
		Vector3 v = Global.football.rigidbody.velocity;
		float vertAim = v.y / v.z;
		// Shot speed falls as the aim rises: the expected magnitude is (900 × (2 − vertAim) × 0.66
		// + 297 + 50) × 0.02. For example, vertAim 0.5 gives (891 + 347) × 0.02 = 24.76.
		Assert.InRange(vertAim, 0.1f, 1f);
		Assert.InRange(v.magnitude - (900f * (2f - vertAim) * 0.66f + 297f + 50f) * 0.02f, -0.2f, 0.2f);
		Assert.True(blob.GetComponent<Animation>().IsPlaying("shoot"));

		Global.football.rigidbody.velocity = Vector3.zero;
		Global.football.position = new Vector3(0f, 0.5f, 0.6f);
		// A Fire2 right after the shot leaves the ball still. One pressed 50 frames later lifts it
		// with a steeper rise, a y-to-z ratio of 0.6 to 1.5.
		World.Key("Fire2");
		Assert.Equal(Vector3.zero, Global.football.rigidbody.velocity);
		World.Frames(50);
		World.Key("Fire2");
		v = Global.football.rigidbody.velocity;
		Assert.InRange(v.y / v.z, 0.6f, 1.5f);

		Global.football.rigidbody.velocity = Vector3.zero;
		Global.football.position = new Vector3(0f, 0f, 1.2f);
		// After 110 frames, walking into the ball pushes it at 50 × 0.02 = 1.
		World.Frames(110);
		Device.SetAxis("Vertical", 1f);
		World.Frames(3);
		Assert.Equal(50f * 0.02f, Global.football.rigidbody.velocity.magnitude, 2);
	}

	[Fact]
	public void ClientKicksThroughTheServer()
	{
		InGameMenu menu = World.Stadium(false);
		World.RemoteBall();
		World.Rpc(menu, "JoinTeam", Network.player, "Blobinho", 2);
		Global.showIngameMenu = false;
		Global.myPlayer.transform.position = Vector3.zero;
		Global.football.position = new Vector3(0f, 0.5f, 0.6f);
		// On a client a kick becomes a single KickBall RPC to the server, with a strength between
		// 50 and 1476. A second Fire1 right after sends nothing more.
		World.Key("Fire1");
		RPCCall kick = Network.sent.Single(c => c.method == "KickBall");
		Assert.Equal(RPCMode.Server, kick.target);
		Assert.InRange((float) kick.args[1], 50f, 1476f);
		World.Key("Fire1");
		Assert.Single(Network.sent, c => c.method == "KickBall");
	}

	[Fact]
	public void ServerChecksTheKickersDistanceAtTheShotsTime()
	{
		InGameMenu menu = World.Stadium(true);
		var rival = new NetworkPlayer(1);
		World.Rpc(menu, "JoinTeam", rival, "Rival", 3);
		var blob = (GameObject) Object.Instantiate(menu.playerPrefab, new Vector3(10f, 0f, 0f), Quaternion.identity);
		blob.networkView.owner = rival;
		blob.SendMessage("OnNetworkInstantiate", new NetworkMessageInfo());
		blob.networkView.RPC("SetTeamNameAndPos", RPCMode.All, 3, "Rival", new Vector3(10f, 0f, 0f));
		// The frames give the server a history of the rival's positions. At the shot's time the
		// blob is at x 10, so the ball stays still and TOO FAR is logged.
		World.Frames(15);
		blob.transform.position = new Vector3(10f, 0f, 0f);
		World.Frames(5);
		var ball = World.Find<FootballBehaviour>();
		var shot = new NetworkMessageInfo { sender = rival, timestamp = Network.time };
		ball.KickBall(Vector3.forward, 500f, shot);
		Assert.Equal(Vector3.zero, Global.football.rigidbody.velocity);
		Assert.Contains("TOO FAR - DONT SHOOT", World.log.ToString());

		blob.transform.position = new Vector3(0.5f, 0f, 0f);
		World.Frames(20);
		// At x 0.5 the kick counts for Team B, records the rival as last toucher and ignores one
		// ball–blob collision pair. The 5000 strength still yields a speed of 1 to 25, and the
		// ignored pair is gone within 41 frames.
		ball.KickBall(Vector3.forward, 5000f, new NetworkMessageInfo { sender = rival, timestamp = Network.time });
		Assert.Equal(1, Statistic.teamBballContacts);
		Assert.Equal(rival, Global.lastPlayerTouchingBall);
		Assert.Single(Physics.ignored);
		World.Frames(1);
		Assert.InRange(Global.football.rigidbody.velocity.magnitude, 1f, 25f);
		World.Frames(40);
		Assert.Empty(Physics.ignored);
	}

	[Fact]
	public void OwnBlobGetsControlAndCameraOthersGetACapsule()
	{
		InGameMenu menu = World.Stadium(false);
		World.Rpc(menu, "JoinTeam", Network.player, "Blobinho", 2);
		GameObject mine = Global.myPlayer.transform.gameObject;
		// The own blob gets the controller and the camera, and its interpolation is off.
		Assert.True(mine.GetComponent<BlobControl>().enabled);
		Assert.False(mine.GetComponent<NetworkInterpolatedTransform>().enabled);
		Assert.Same(mine.transform, World.Find<CamFollow>().target);

		var remote = (GameObject) Object.Instantiate(menu.playerPrefab);
		remote.SendMessage("OnNetworkInstantiate", new NetworkMessageInfo());
		World.Frames(1);
		Assert.False(remote.GetComponent<BlobControl>().enabled);
		Assert.True(remote.GetComponent<NetworkInterpolatedTransform>().enabled);
		// A remote blob gets the Remote suffix, no CharacterController and a capsule collider
		// child, with control off and interpolation on.
		Assert.EndsWith("Remote", remote.name);
		Assert.Null(remote.GetComponent<CharacterController>());
		Assert.NotNull(remote.transform.Find("collider").GetComponent<CapsuleCollider>());

		// SetTeamNameAndPos renames the blob, sets its text and team B materials, and places it.
		World.Rpc(remote.GetComponent<BlobNetCode>(), "SetTeamNameAndPos", 3, "Host", new Vector3(4f, 0f, 4f));
		Assert.Equal("Host", remote.name);
		Assert.Equal("Host", ((TextMesh) remote.GetComponentInChildren(typeof(TextMesh))).text);
		Assert.Equal("blobTeamB", ((Renderer) remote.GetComponentInChildren(typeof(SkinnedMeshRenderer))).material.name);
		Assert.Equal("trailTeamB", ((Renderer) remote.GetComponentInChildren(typeof(TrailRenderer))).material.name);
		Assert.Equal(new Vector3(4f, 0f, 4f), remote.transform.position);

		// A blob that never receives SetTeamNameAndPos is destroyed within 51 frames with a log
		// line, while the named remote survives.
		var zombie = (GameObject) Object.Instantiate(menu.playerPrefab);
		zombie.SendMessage("OnNetworkInstantiate", new NetworkMessageInfo());
		World.Frames(51);
		Assert.False(zombie);
		Assert.True(remote);
		Assert.Contains("killing zombie", World.log.ToString());
	}

	[Fact]
	public void RemoteBlobsMoveBetweenTheirOwnReceivedStatesJumpAndHideTheirNames()
	{
		InGameMenu menu = World.Stadium(false);
		World.Rpc(menu, "JoinTeam", Network.player, "Blobinho", 2);
		var mine = Global.myPlayer.transform.GetComponent<BlobNetCode>();
		GameObject Remote(string name)
		{
			var blob = (GameObject) Object.Instantiate(menu.playerPrefab);
			blob.SendMessage("OnNetworkInstantiate", new NetworkMessageInfo());
			World.Rpc(blob.GetComponent<BlobNetCode>(), "SetTeamNameAndPos", 3, name, Vector3.zero);
			return blob;
		}
		void Send(GameObject to, Vector3 at, double age)
		{
			mine.transform.position = at;
			var stream = new BitStream();
			mine.OnSerializeNetworkView(stream, new NetworkMessageInfo());
			// Writes the own blob's state at position at, then feeds that stream to the target
			// remote with a timestamp age seconds old.
			to.GetComponent<BlobNetCode>().OnSerializeNetworkView(new BitStream(stream), new NetworkMessageInfo { timestamp = Network.time - age });
		}
		GameObject remote = Remote("Host");
		GameObject other = Remote("Guest");
		World.Frames(10);
		Send(remote, Vector3.zero, 0.1);
		Send(remote, new Vector3(2f, 0f, 0f), 0.0);
		Send(other, new Vector3(-10f, 0f, 5f), 0.0);
		// Creating another remote must not disturb the states already received by the others.
		Remote("Late");
		World.Frames(1);
		// The remote's states, x 0 sent 0.1 seconds ago and x 2 now, put it at 1.2 one frame
		// later. The other remote uses only its own single state and sits exactly on it.
		Assert.Equal(1.2f, remote.transform.position.x, 1);
		Assert.Equal(new Vector3(-10f, 0f, 5f), other.transform.position);

		// A rise in y to 1 is treated as a jump, so the jump sound plays.
		Send(remote, new Vector3(2f, 1f, 0f), 0.0);
		World.Frames(5);
		Assert.StartsWith("jump", remote.audio.clip.name);
		Assert.True(remote.audio.isPlaying);

		Global.displayNames = false;
		World.Frames(1);
		// Hiding names moves a remote's name text to y = -1000 as well.
		Assert.Equal(-1000f, ((Component) remote.GetComponentInChildren(typeof(TextMesh))).transform.position.y);
		World.Rpc(remote.GetComponent<BlobNetCode>(), "CreateOnGoalConfetti");
		Assert.NotNull(remote.transform.Find("confetti(Clone)"));
	}

	[Fact]
	public void InterpolatedTransformMovesBetweenItsStates()
	{
		InGameMenu menu = World.Stadium(false);
		var remote = (GameObject) Object.Instantiate(menu.playerPrefab);
		remote.SendMessage("OnNetworkInstantiate", new NetworkMessageInfo());
		// Disabling BlobNetCode leaves NetworkInterpolatedTransform as the only thing moving the
		// remote.
		remote.GetComponent<BlobNetCode>().enabled = false;
		World.Frames(10);
		var source = new GameObject().transform;
		foreach (var (z, age) in new[] { (0f, 0.1), (4f, 0.0) })
		{
			source.position = new Vector3(0f, 0f, z);
			var stream = new BitStream();
			source.gameObject.AddComponent<NetworkInterpolatedTransform>().OnSerializeNetworkView(stream, new NetworkMessageInfo());
			remote.GetComponent<NetworkInterpolatedTransform>().OnSerializeNetworkView(new BitStream(stream), new NetworkMessageInfo { timestamp = Network.time - age });
		}
		World.Frames(1);
		// z 0 sent 0.1 seconds ago and z 4 now give 2.4, which is 60 % of the way. That matches
		// the 1.2 between 0 and 2 in the blob test.
		Assert.Equal(2.4f, remote.transform.position.z, 1);
	}

	[Fact]
	public void ServerLogsAHighAverageSpeed()
	{
		GameObject blob = World.Player("Join Green", Vector3.zero, away);
		// With control off, only these position writes move the blob. Alternating x between 0 and
		// 0.3 every frame for 1100 frames gives an average speed high enough for the server to log
		// the player's name.
		blob.GetComponent<BlobControl>().enabled = false;
		for (int i = 0; i < 1100; i++)
		{
			blob.transform.position = new Vector3(0.3f * (i % 2), 0f, 0f);
			World.Frames(1);
		}
		Assert.Contains("### HIGH AVG. SPEED ### playername: Blobinho", World.log.ToString());
	}
}
