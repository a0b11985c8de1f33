/*
 * Exercises the stadium scene as server or client. It covers team joins, arriving and leaving
 * players, in-game windows and keys, ping-based interpolation, restarts, goals, the match clock
 * and sound creation. World.Stadium(true) sets up a server and World.Stadium(false) a client, and
 * it returns the InGameMenu that receives the RPCs. Assertions read the shared Global and
 * Statistic values, the screen text and the calls recorded in Network.sent.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MatchTests
{
	readonly NetworkPlayer rival = new NetworkPlayer(1);

	public MatchTests()
	{
		World.Reset();
	}

	/// <summary>
	/// Counts recorded RPCs by method name. When a target is given it also compares targets with
	/// Equals, so both an RPCMode and a NetworkPlayer can be passed; null counts every target.
	/// </summary>
	static int Count(string method, object target = null)
	{
		return Network.sent.Count(c => c.method == method && (target == null || c.target.Equals(target)));
	}

	[Fact]
	public void JoiningATeamAsServerMakesOneBlob()
	{
		World.Stadium(true);
		World.Click("Join Green");
		GameObject blob = GameObject.Find("Blobinho");
		Assert.Same(blob.transform, Global.myPlayer.transform);
		Assert.Equal(eTeamID.teamA, ((cPlayer) Global.playersArray[0]).team);
		// On the server, joining sends JoinTeam once to the other peers. It also sends the blob's
		// team, name and position as a buffered RPC, which peers that connect later also receive.
		Assert.Equal(1, Count("JoinTeam", RPCMode.Others));
		Assert.Equal(1, Count("SetTeamNameAndPos", RPCMode.AllBuffered));

		// Rejoining another team through the menu must reuse the same blob. There is still one
		// BlobNetCode, now with team B and the team B material.
		World.Key("Esc");
		World.Click("Join Yellow");
		Assert.Single(Object.FindObjectsOfType(typeof(BlobNetCode)));
		Assert.Equal(eTeamID.teamB, Global.myPlayer.team);
		Assert.Equal("blobTeamB", ((Renderer) blob.GetComponentInChildren(typeof(SkinnedMeshRenderer))).material.name);
	}

	[Fact]
	public void JoiningATeamAsClientAsksTheServer()
	{
		InGameMenu menu = World.Stadium(false);
		World.Click("Join Green");
		RPCCall call = Network.sent.Last(c => c.method == "JoinTeam");
		Assert.Equal(RPCMode.Server, call.target);
		// A client only asks the server to join: JoinTeam goes to the server with its own player,
		// name and team 2. No blob exists until the server's JoinTeam comes back.
		Assert.Equal(new object[] { Network.player, "Blobinho", 2 }, call.args);
		Assert.Empty(Object.FindObjectsOfType(typeof(BlobNetCode)));

		// The echoed JoinTeam for this player creates the client's own blob (isMine). The JoinTeam
		// for another player only adds an entry to playersArray and no second blob.
		World.Rpc(menu, "JoinTeam", Network.player, "Blobinho", 2);
		World.Rpc(menu, "JoinTeam", new NetworkPlayer(0), "Host", 3);
		var blob = (BlobNetCode) Object.FindObjectsOfType(typeof(BlobNetCode)).Single();
		Assert.True(blob.networkView.isMine);
		Assert.Equal(new[] { "Blobinho", "Host" }, Global.playersArray.Cast<cPlayer>().Select(p => p.name));
		Assert.Equal(eTeamID.teamB, ((cPlayer) Global.playersArray[1]).team);
	}

	[Fact]
	public void NewClientGetsTheGameFromTheServer()
	{
		InGameMenu menu = World.Stadium(true);
		World.Click("Join Green");
		Network.sent.Clear();
		// Two frames let the server answer the newcomer. Through the menu's view the newcomer must
		// get InitNewPlayer first, then a JoinTeam for the player already in the game, then
		// InitPlayersDone.
		World.Broadcast("OnPlayerConnected", rival);
		World.Frames(2);
		var calls = Network.sent.Where(c => c.view == menu.networkView && c.target.Equals(rival)).Select(c => c.method);
		Assert.Equal(new[] { "InitNewPlayer", "JoinTeam", "InitPlayersDone" }, calls);
		Assert.Equal(1, Count("SetRefereePosition", rival));
		Assert.Equal(1, Count("SetTeamNameAndPos", rival));
	}

	[Fact]
	public void NewClientTakesOverClockScoreAndBallAndGetsAFreeName()
	{
		InGameMenu menu = World.Stadium(false);
		GameObject ball = World.RemoteBall();
		World.Rpc(menu, "JoinTeam", new NetworkPlayer(0), "Blobinho", 2);
		// The arguments are read as: a version string, elapsed time, duration, a flag, two goal
		// counts (2 + 1 = 3 in total) and the ball position, which is applied to the existing
		// ball.
		World.Rpc(menu, "InitNewPlayer", "beta4", 100f, 300f, false, 2, 1, new Vector3(3f, 1f, 4f));
		Assert.Equal(100f, Global.timeElapsed);
		Assert.Equal(300f, Global.gameDuration);
		Assert.Equal(3, Statistic.goalsA + Statistic.goalsB);
		Assert.Equal(new Vector3(3f, 1f, 4f), ball.transform.position);
		World.Rpc(menu, "InitPlayersDone");
		// The name Blobinho is already taken by the player joined above, so InitPlayersDone gives
		// this client the free name Blobinho1.
		Assert.Equal("Blobinho1", Global.myPlayer.name);

		// An InitNewPlayer with a different version string makes the client disconnect and show
		// both versions.
		World.Rpc(menu, "InitNewPlayer", "beta3", 0f, 300f, false, 0, 0, Vector3.zero);
		World.Frames(1);
		Assert.Equal(NetworkPeerType.Disconnected, Network.peerType);
		Assert.Contains("Server is running another version\n\nServer version: beta3\nYour version: beta4", Device.screen);
	}

	[Fact]
	public void LeavingPlayerIsDeletedWithItsRpcsAndObjects()
	{
		InGameMenu menu = World.Stadium(true);
		World.Click("Join Green");
		World.Rpc(menu, "JoinTeam", rival, "Rival", 3);
		var blob = (GameObject) Object.Instantiate(menu.playerPrefab);
		blob.networkView.owner = rival;
		blob.SendMessage("OnNetworkInstantiate", new NetworkMessageInfo { sender = rival });
		blob.networkView.RPC("SetTeamNameAndPos", RPCMode.AllBuffered, 3, "Rival", Vector3.zero);

		// Losing the player must do four things: remove it from playersArray, tell the others once
		// with DeletePlayer, destroy its blob, and drop the calls sent from that blob's view,
		// including the buffered SetTeamNameAndPos above.
		World.Broadcast("OnPlayerDisconnected", rival);
		World.Frames(1);
		Assert.Equal(new[] { "Blobinho" }, Global.playersArray.Cast<cPlayer>().Select(p => p.name));
		Assert.Equal(1, Count("DeletePlayer", RPCMode.Others));
		// A destroyed Unity object compares as false, so this asserts that the blob was destroyed.
		Assert.False(blob);
		Assert.DoesNotContain(Network.sent, c => c.view == blob.networkView);

		// A DeletePlayer for player 0 removes the last remaining entry, which leaves playersArray
		// empty.
		World.Rpc(menu, "DeletePlayer", new NetworkPlayer(0));
		Assert.Equal(0, Global.playersArray.length);
	}

	[Fact]
	public void InGameWindowsAndKeys()
	{
		World.Stadium(true);
		World.Click("Join Green");
		World.Frames(1);
		Assert.DoesNotContain("Join Green", Device.screen);
		Statistic.goalsA = 2;
		Statistic.teamAballContacts = 3;
		Statistic.teamBballContacts = 1;
		Statistic.ballPosATime = 3f;
		Statistic.ballPosBTime = 1f;
		// With 3 and 1 ball contacts, possession is 3 / 4 = 75 % against 25 %.
		Statistic.goalStats.Push("12. ( 1:0 ) Blobinho");
		Device.Press("ShowStatistics");
		World.Frames(1);
		string stats = Device.screen;
		Device.Release("ShowStatistics");
		Assert.Contains("== Statistics ==\nPing:\n0 ms\nGreen:\nBlobinho\nYellow:\n-\nSpectators:\n-\nGoals:\n12. ( 1:0 ) Blobinho\n", stats);
		Assert.Contains("Goals:\n2\n0\nBall Possession:\n75 %\n25 %\nBall Position:\n74 %\n26 %", stats);
		Global.gameOverFlag = true;
		World.Frames(1);
		Assert.Contains("== GAME OVER ==", Device.screen);
		Global.gameOverFlag = false;
		Device.Press("F1");
		World.Frames(1);
		Device.Release("F1");
		Assert.Contains("== Help ==\n(help_english)", Device.screen);

		// The first Esc opens the menu with the join buttons and the second Esc closes it.
		World.Key("Esc");
		Assert.Contains("[Join Green]", Device.screen);
		World.Key("Esc");
		Assert.DoesNotContain("[Join Green]", Device.screen);
		World.Key("NameDisplay");
		World.Frames(1);
		Assert.False(Global.displayNames);
		// Turning names off does not hide the name text; it moves the TextMesh to y = -1000.
		Assert.Equal(-1000f, ((Component) GameObject.Find("Blobinho").GetComponentInChildren(typeof(TextMesh))).transform.position.y);

		World.Key("TakeScreenshot");
		string shot = Directory.GetFiles(".", "BlobFoot_Screenshot_*.png").Single();
		// 0x89 is the first byte of the PNG signature. Deleting the file keeps the Single lookup
		// above valid on the next run.
		Assert.Equal(0x89, File.ReadAllBytes(shot)[0]);
		File.Delete(shot);
	}

	[Fact]
	public void PingSetsInterpolationAndBallContacts()
	{
		InGameMenu menu = World.Stadium(false);
		World.Frames(10);
		Global.tuneInpol = 10;
		// The three calls pin the mapping from ping to interpolation: about 40 ms gives 60, zero
		// ping gives 50, and 500 ms gives 100. The second argument, 6, becomes Team B's ball
		// contact count.
		menu.UpdateClientIngameStats(4, 6, new NetworkMessageInfo { timestamp = Network.time - 0.04 });
		Assert.InRange(Global.ping, 39, 41);
		Assert.Equal(60, Global.interpolation);
		Assert.Equal(6, Statistic.teamBballContacts);
		menu.UpdateClientIngameStats(4, 6, new NetworkMessageInfo { timestamp = Network.time });
		Assert.Equal(50, Global.interpolation);
		menu.UpdateClientIngameStats(4, 6, new NetworkMessageInfo { timestamp = Network.time - 0.5 });
		Assert.Equal(100, Global.interpolation);
	}

	[Fact]
	public void RestartMatchAndQuitFromTheMatch()
	{
		World.Stadium(true);
		Statistic.goalsA = 3;
		// Letting 100 frames pass gives the clock time to run, so the restart visibly sets it back
		// to near zero.
		World.Frames(100);
		World.Click("Restart Match");
		World.Frames(1);
		Assert.Equal(0, Statistic.goalsA);
		Assert.InRange(Global.timeElapsed, 0f, 0.05f);
		Assert.Equal(1, Count("Restart", RPCMode.Others));

		Global.playerName = "Saver";
		// Quitting while serving disconnects, removes the host from the master server and saves
		// the settings, as LoadIni reading back Saver shows.
		Application.Quit();
		Assert.Equal(NetworkPeerType.Disconnected, Network.peerType);
		Assert.Empty(MasterServer.hosts);
		Global.playerName = "Other";
		iniManager.LoadIni();
		Assert.Equal("Saver", Global.playerName);
	}

	[Fact]
	public void RestartServerRequestAndDisconnect()
	{
		World.Stadium(true);
		// One frame shuts the server and its master-server entry down; three more frames start it
		// again in the stadium.
		Global.restartServerFlag = true;
		World.Frames(1);
		Assert.Equal(NetworkPeerType.Disconnected, Network.peerType);
		Assert.Empty(MasterServer.hosts);
		World.Frames(3);
		Assert.True(Network.isServer);
		Assert.Equal("1_Stadium", Application.loadedLevelName);

		World.Click("Disconnect");
		World.Frames(1);
		Assert.Equal(NetworkPeerType.Disconnected, Network.peerType);
		Assert.Empty(MasterServer.hosts);
		Assert.StartsWith("== Menu ==\n[Serverlist]", Device.screen);
	}

	[Fact]
	public void GoalsCountOnceScorerAndOwnGoalThenKickOff()
	{
		World.Stadium(true);
		World.Click("Join Green");
		// The expected labels fit a shown minute of a quarter of timeElapsed: 120 seconds gives
		// minute 30 here, and 180 gives minute 45 in the clock test.
		Global.timeElapsed = 120f;
		World.Frames(1);
		GameObject right = GameObject.Find("/Referee/GoalRight");
		GameObject left = GameObject.Find("/Referee/GoalLeft");
		Collider ball = Global.football.collider;
		right.SendMessage("OnTriggerEnter", ball);
		// Two triggers from the same ball count as a single goal: goalsA is 1 and OnGoal is sent
		// once.
		right.SendMessage("OnTriggerEnter", ball);
		World.Frames(2);
		Assert.Equal(1, Statistic.goalsA);
		Assert.Equal("30. ( 1:0 ) Blobinho", Statistic.goalStats[0]);
		Assert.Contains("Green  1 : 0  Yellow", Device.screen);
		Assert.NotNull(Global.myPlayer.transform.Find("confetti(Clone)"));
		// Referee's additionalTime is read by field name, and one goal must have set it to 2.
		Assert.Equal(2f, World.Field<float>(World.Find<Referee>(), "additionalTime"));
		Assert.Equal(1, Count("OnGoal", RPCMode.Others));

		// After 110 frames the kick-off has put the ball at (0, 1, 0) and the green blob at x =
		// -8.
		World.Frames(110);
		Assert.Equal(new Vector3(0f, 1f, 0f), Global.football.position);
		Assert.Equal(-8f, Global.myPlayer.transform.position.x);
		// The left goal counts for Yellow. Since the last toucher is the green blob, it is
		// recorded as an own goal marked (OG).
		left.SendMessage("OnTriggerEnter", ball);
		World.Frames(2);
		Assert.EndsWith("( 1:1 ) Blobinho (OG)", (string) Statistic.goalStats[1]);
		Assert.Contains("Green  1 : 1  Yellow", Device.screen);
	}

	[Fact]
	public void ClockEndsTheGameNearTheMiddleLineAndTheDedicatedServerRestarts()
	{
		World.Stadium(true, true);
		Global.timeElapsed = 180f;
		World.Frames(1);
		Assert.Contains("Green  0 : 0  Yellow\n\n45.", Device.screen);
		Global.timeElapsed = 361f;
		// With the clock past 361 and the ball at x 20, the game does not end. Moving the ball to
		// x 5 ends it on the next frame. The game-over state then lasts through 499 more frames
		// and is cleared, with the clock back near zero, within 2 more.
		Global.football.position = new Vector3(20f, 1f, 0f);
		World.Frames(5);
		Assert.False(Global.gameOverFlag);
		Global.football.position = new Vector3(5f, 1f, 0f);
		World.Frames(1);
		Assert.True(Global.gameOverFlag);
		Assert.Equal(1, Count("GameOver", RPCMode.Others));
		World.Frames(499);
		Assert.True(Global.gameOverFlag);
		World.Frames(2);
		Assert.False(Global.gameOverFlag);
		Assert.InRange(Global.timeElapsed, 0f, 0.05f);
	}

	[Fact]
	public void RestartOnAClientZeroesClockAndStatistics()
	{
		World.Stadium(false);
		Global.timeElapsed = 200f;
		Statistic.goalsB = 2;
		// On a client, a Restart RPC on the Referee zeroes the clock and the statistics at once,
		// without waiting for a frame.
		World.Rpc(World.Find<Referee>(), "Restart");
		Assert.Equal(0f, Global.timeElapsed);
		Assert.Equal(0, Statistic.goalsB);
	}

	[Fact]
	public void LevelStartAndSounds()
	{
		Global.volume = 40;
		World.Stadium(true);
		// Starting the level fills the sine table with 361 entries and sets the listener volume to
		// volume / 100, so 40 gives 0.4.
		Assert.Equal(361, FastSinTable.sinTable.Length);
		Assert.Equal(0.4f, AudioListener.volume, 3);
		Assert.Same(GameObject.Find("_Crosshair").transform, Global.cursor);

		var clip = new AudioClip("whistle", 1f);
		SoundManager.CreateSound(clip, new Vector3(1f, 0f, 2f), false);
		// A second call with the same clip and the third argument false creates no new source: the
		// single sound_whistle stays at the first position. With the argument true a second source
		// is created.
		SoundManager.CreateSound(clip, Vector3.zero, false);
		GameObject sound = GameObject.Find("/sound_whistle");
		Assert.Equal(new Vector3(1f, 0f, 2f), sound.transform.position);
		Assert.True(sound.audio.isPlaying);
		Assert.Single(Object.FindObjectsOfType(typeof(AudioSource)), a => a.name == "sound_whistle");
		SoundManager.CreateSound(clip, Vector3.zero, true);
		Assert.Equal(2, Object.FindObjectsOfType(typeof(AudioSource)).Count(a => a.name == "sound_whistle"));
		// After 76 frames the first sound object, whose clip is 1 second long, has been destroyed.
		World.Frames(76);
		Assert.False(sound);

		// 150 is clamped to a volume of 100, and the listener volume to 1.
		SoundManager.SetGlobalVolume(150);
		Assert.Equal(100, Global.volume);
		Assert.Equal(1f, AudioListener.volume);
		SoundManager.SetState(2);
		Assert.Equal(2, SoundManager.SoundStateToInt());
		Assert.Equal("chestPuzzle", SoundManager.SoundStateToString());
		// State 2 reads back as 2 and chestPuzzle; state 7 reads back as background.
		SoundManager.SetState(7);
		Assert.Equal("background", SoundManager.SoundStateToString());
	}
}
