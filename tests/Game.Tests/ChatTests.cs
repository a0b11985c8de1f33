/*
 * Drives the Chat script through the World helper and checks what it shows and sends: lines typed
 * locally, slash commands run on the server, the same commands sent as server RPCs from a client,
 * and the server's admin checks on RPCs from other players. xUnit builds a fresh instance for each
 * test, so every test starts from World.Reset and then reads the static Network.sent, Global and
 * the screen text.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ChatTests
{
	readonly NetworkPlayer rival = new NetworkPlayer(1);

	public ChatTests()
	{
		World.Reset();
	}

	static void Say(string text)
	{
		World.Key("Return");
		World.Type("chatInput", text);
		World.Key("Return");
		World.Frames(1);
	}

	/// <summary>
	/// Keeps only chat-like screen lines: '#' replies, the test's 'line n' entries and 'name:
	/// text' lines with two spaces after the colon; Distinct collapses a line that appears twice on
	/// the screen.
	/// </summary>
	static string[] Lines
	{
		get { return Device.screen.Split('\n').Where(l => l.StartsWith("#") || l.StartsWith("line ") || l.Contains(":  ")).Distinct().ToArray(); }
	}

	static void From(NetworkPlayer sender, string method, params object[] args)
	{
		World.Find<Chat>().networkView.Receive(sender, method, args);
	}

	static string[] SentTo(NetworkPlayer p)
	{
		return Network.sent.Where(c => c.method == "AddChatEntry" && c.target.Equals(p)).Select(c => (string) c.args[0]).ToArray();
	}

	[Fact]
	public void LinesAreSentToAllAndTimeOut()
	{
		World.Stadium(true);
		Say("hello");
		Assert.Contains("Blobinho:  hello", Lines);
		Assert.Contains(Network.sent, c => c.method == "AddChatEntry" && c.target.Equals(RPCMode.Others) && (string) c.args[0] == "Blobinho:  hello");
		Assert.False(Global.inGameChatActive);

		Chat chat = World.Find<Chat>();
		for (int i = 0; i < 20; i++)
		{
			World.Rpc(chat, "AddChatEntry", "line " + i);
		}
		World.Frames(1);
		Assert.Equal(16, Lines.Length);
		Assert.Equal("line 4", Lines[0]);
		World.Frames(1480);
		Assert.Equal(16, Lines.Length);
		World.Frames(40);
		Assert.Empty(Lines);
	}

	[Fact]
	public void CommandsOnTheServer()
	{
		World.Stadium(true);
		World.Rpc(World.Find<InGameMenu>(), "JoinTeam", rival, "Rival", 3);
		Say("/name Rival");
		Say("/name Keeper");
		Say("/name");
		Say("/volume 150");
		Say("/tuneInpol 30");
		Say("/inpol");
		Say("/foo bar");
		// Two earlier lines come before the replies; each command then gives one '#' reply: Rival
		// is taken, 150 is cut to 100, tuneInpol 30 is reported as 20, and /foo is unknown.
		Assert.Equal(new[] { "# This name is already in use.", "# name set to Keeper", "# your name is Keeper", "# volume set to 100", "# tuneInpol set to 20", "# interpolation is 60", "# unknown command - foo" }, Lines.Skip(2).Take(7));
		Assert.Equal("Keeper", Global.myPlayer.name);
		Assert.Equal(1f, AudioListener.volume);
		Say("/help");
		Assert.Equal(16, Lines.Length);
		Assert.Equal("# '/restartServer'  restart server (admins only)", Lines.Last());

		Say("/setpw AbC");
		Say("/setadminpw NeW");
		Assert.Equal("abc", Network.incomingPassword);
		Assert.Equal("new", Global.adminPassword);
		Say("/kick Rival");
		Assert.Equal(new[] { "Keeper" }, Global.playersArray.Cast<cPlayer>().Select(p => p.name));
		Say("/restart");
		Assert.Equal(1, Network.sent.Count(c => c.method == "Restart"));
		Say("/restartServer");
		Assert.NotEqual("1_Stadium", Application.loadedLevelName);
	}

	[Fact]
	public void CommandsOfAClientGoToTheServer()
	{
		World.Stadium(false);
		foreach (string command in new[] { "/adminpw secret", "/kick Host", "/restart", "/restartServer", "/setpw one", "/setadminpw two" })
		{
			Say(command);
		}
		var calls = Network.sent.Where(c => c.target.Equals(RPCMode.Server)).Select(c => c.method + " " + string.Join(" ", c.args)).ToArray();
		// Each client command becomes one server RPC carrying its value and a 1; the 1 follows the
		// value for AdminLogin and KickPlayer and comes before it for SetPW and SetAdminPW.
		Assert.Equal(new[] { "AdminLogin secret 1", "KickPlayer Host 1", "Restart 1", "RestartServer 1", "SetPW 1 one", "SetAdminPW 1 two" }, calls);
	}

	[Fact]
	public void ServerChecksAdmins()
	{
		World.Stadium(true);
		NetworkPlayer other = new NetworkPlayer(2);
		World.Rpc(World.Find<InGameMenu>(), "JoinTeam", rival, "Rival", 3);
		World.Rpc(World.Find<InGameMenu>(), "JoinTeam", other, "Other", 4);
		From(rival, "Restart", rival);
		From(rival, "SetPW", rival, "XyZ");
		Assert.False(Global.restartFlag);
		Assert.Equal("", Network.incomingPassword);
		From(rival, "AdminLogin", "wrong", rival);
		From(rival, "AdminLogin", "change me", rival);
		Assert.Equal(new[] { "# You are not an admin. Login with '/adminpw password.'", "# You are not an admin. Login with '/adminpw password.'", "# Wrong admin password.", "# You are admin now. Enter '/help' for a list of admin commands." }, SentTo(rival));

		// Other names Rival, already an admin, as the player argument, yet both calls are refused
		// and the two replies go to Other, so the server checks the real sender and not the
		// argument.
		From(other, "Restart", rival);
		From(other, "KickPlayer", "Rival", rival);
		Assert.False(Global.restartFlag);
		Assert.Equal(2, SentTo(other).Length);

		From(rival, "SetPW", rival, "XyZ");
		From(rival, "SetAdminPW", rival, "Boss");
		From(rival, "Restart", rival);
		From(rival, "RestartServer", rival);
		Assert.Equal("xyz", Network.incomingPassword);
		Assert.Equal("boss", Global.adminPassword);
		Assert.True(Global.restartFlag && Global.restartServerFlag);
		// 'Boss' logs in against the stored 'boss', so the login matches in spite of case.
		From(other, "AdminLogin", "Boss", other);
		Assert.Equal("# You are admin now. Enter '/help' for a list of admin commands.", SentTo(other).Last());
		From(rival, "KickPlayer", "Rival", rival);
		Assert.Equal(new[] { "Other" }, Global.playersArray.Cast<cPlayer>().Select(p => p.name));
	}
}
