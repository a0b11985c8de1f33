/*
 * Drives the match-setup lobby in a simulated world by feeding in RPCs, clicks and frames. It
 * checks two things: the rendered screen text and the outgoing calls recorded in Network.sent.
 * Each test starts as a client connected to a freshly loaded loader scene, and the second test
 * turns the peer into a server before it acts.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LobbyTests
{
	readonly NetworkLevelLoad lobby;
	readonly NetworkPlayer other = new NetworkPlayer(2);

	/// <summary>
	/// xUnit builds a new instance for every test, so this reset, load and connect runs before each
	/// one. Frames(1) lets the connection and the lobby's first frame happen before any assertion.
	/// </summary>
	public LobbyTests()
	{
		World.Reset();
		World.Load("loader");
		lobby = (NetworkLevelLoad) Object.FindObjectOfType(typeof(NetworkLevelLoad));
		Network.Connect("127.0.0.1", 25678);
		World.Frames(1);
	}

	[Fact]
	public void TeamsKeepEachPlayerOnceAndTheClientAsksTheServer()
	{
		Assert.Contains("== Setup Match ==\nTeam A\n\n\nTeam B\n\n\nSpectators\n\n\n[Join]\n[Join]\n[Join]", Device.screen);
		// The client sends its own SetTeam only to the server, with team 1 in the third argument.
		// Clicking the third Join button changes that argument to 3.
		Assert.Contains(Network.sent, c => c.method == "SetTeam" && (RPCMode) c.target == RPCMode.Server && (int) c.args[2] == 1);
		World.Click("Join#2");
		World.Frames(20);
		Assert.Equal(3, (int) Network.sent.Last(c => c.method == "SetTeam").args[2]);

		// Receiving the same SetTeam twice must still list the player once. A later SetTeam with
		// team 3 moves the name from Team A to Team B instead of adding a copy.
		World.Rpc(lobby, "SetTeam", other, "Rival", 2);
		World.Rpc(lobby, "SetTeam", other, "Rival", 2);
		World.Frames(1);
		Assert.Contains("Team A\n\nRival\n\nTeam B", Device.screen);
		World.Rpc(lobby, "SetTeam", other, "Rival", 3);
		World.Frames(1);
		Assert.Contains("Team A\n\n\nTeam B\n\nRival\n\nSpectators", Device.screen);

		lobby.gameObject.SendMessage("OnPlayerDisconnected", other);
		World.Frames(1);
		Assert.DoesNotContain("Rival", Device.screen);
	}

	[Fact]
	public void ServerPassesTeamsOnAndStartsTheMatchWithTheTeams()
	{
		Network.Disconnect();
		World.Frames(1);
		Network.InitializeServer(9, 25678);
		Network.sent.Clear();
		World.Rpc(lobby, "SetTeam", other, "Rival", 3);
		World.Rpc(lobby, "SetTeam", new NetworkPlayer(3), "Mate", 2);
		// As server, each received SetTeam is passed on to the other peers, so two incoming calls
		// give two forwarded ones.
		Assert.Equal(2, Network.sent.Count(c => c.method == "SetTeam" && (RPCMode) c.target == RPCMode.Others));

		Device.Click("Start");
		lobby.GUILobbyWindow();
		// Mate, on team 2, is listed before Rival, on team 3, although Rival's SetTeam arrived
		// first.
		Assert.Equal(new[] { "Mate", "Rival" }, Global.playersArray.Cast<cPlayer>().Select(p => p.name));
		Assert.Equal(eTeamID.teamB, ((cPlayer) Global.playersArray[1]).team);
		Assert.Contains(Network.sent, c => c.method == "WriteInGamePlayerArray");
		Assert.Equal(1, (int) Network.sent.Single(c => c.method == "LoadLevel").args[1]);
		Assert.Equal("1_Stadium", Application.loadedLevelName);
	}

	[Fact]
	public void MatchLengthFromTheServerChatAndDisconnect()
	{
		World.Rpc(lobby, "SyncOptionsWithClients", 9.5f);
		World.Frames(1);
		// 9.5 minutes comes out as 540 seconds, which is 9 × 60, so the fraction is dropped and
		// the label shows 9.
		Assert.Equal(540f, Global.gameDuration);
		Assert.Contains("Time in min.: 9", Device.screen);

		World.Type("Chat", "hello");
		World.Click("Send");
		World.Frames(1);
		Assert.Contains("Blobinho:  hello", Device.screen);
		Assert.Contains(Network.sent, c => c.method == "AddChatEntry" && (string) c.args[0] == "Blobinho:  hello");
		for (int i = 0; i < 40; i++)
		{
			World.Rpc(lobby, "AddChatEntry", "line " + i);
		}
		World.Frames(1);
		Assert.Contains("line 8\n", Device.screen);
		Assert.DoesNotContain("line 7\n", Device.screen);

		World.Click("Disconnect");
		World.Frames(1);
		Assert.Equal(NetworkPeerType.Disconnected, Network.peerType);
		Assert.StartsWith("== Menu ==", Device.screen);
	}
}
