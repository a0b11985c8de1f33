/*
 * Drives the main menu of the loader scene: language from settings, starting a server, dedicated
 * auto-start, the server list, direct connect, options, credits, quitting, connection errors and
 * the connection test. World.Config supplies settings text before the scene loads. The menu then
 * reacts to clicks, typed fields and frames, and results are read from Network, MasterServer,
 * Global and the screen. The Test helper resets the whole world, so anything a caller set up
 * before it is lost.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
	public MenuTests()
	{
		World.Reset();
	}

	/// <summary>
	/// The menu is looked up on every access because World.Reset and each reload replace the menu
	/// object.
	/// </summary>
	static GameMenu Menu
	{
		get { return (GameMenu) Object.FindObjectOfType(typeof(GameMenu)); }
	}

	[Fact]
	public void MainMenuInTheLanguageOfTheSettingsWithTheVersion()
	{
		World.Config("language=deutsch", "");
		World.Load("loader");
		Assert.StartsWith("== Menue ==\n[Serverliste]\n[Verbinde mit IP]\n[Starte Spiel]\n[Optionen]\n[Mitwirkende]\n[Beenden]", Device.screen);
		Assert.Contains("beta4 (build 047) 13.05.09", Device.screen);
	}

	[Fact]
	public void StartServerRegistersTheHostAndLoadsTheStadium()
	{
		World.Load("loader");
		World.Click("Start Game");
		Assert.Contains("<Blobinho's>", Device.screen);
		// With an empty server name, Start Server does nothing and the peer stays disconnected.
		World.Type("Servername:", "");
		World.Click("Start Server");
		Assert.Equal(NetworkPeerType.Disconnected, Network.peerType);

		World.Type("Servername:", "Arena");
		World.Type("Password:", "SeCret");
		World.Type("Admin-Passw.:", "boss");
		World.Type("Time in min.:", "7.8");
		// The password is stored lowercased (SeCret becomes secret). The server allows 9
		// connections, and 7.8 minutes drops its fraction to 7, which is 420 seconds.
		World.Click("Start Server");
		World.Frames(3);
		Assert.True(Network.isServer);
		Assert.Equal(9, Network.maxConnections);
		Assert.Equal("secret", Network.incomingPassword);
		Assert.Equal("boss", Global.adminPassword);
		Assert.Equal(420f, Global.gameDuration);
		HostData host = MasterServer.hosts.Single();
		Assert.Equal("Arena", host.gameName);
		Assert.True(host.passwordProtected);
		Assert.Equal("1_Stadium", Application.loadedLevelName);
	}

	[Fact]
	public void DedicatedServerStartsByItself()
	{
		// The settings alone start a server with maxPlayers 8 as its connection limit. After 50
		// more frames the match score line is on screen.
		World.Config("", "instantStart=1\ndedicated=1\nmaxPlayers=8");
		World.Load("loader");
		World.Frames(3);
		Assert.True(Network.isServer && MasterServer.dedicatedServer);
		Assert.Equal(8, Network.maxConnections);
		Assert.Equal("1_Stadium", Application.loadedLevelName);
		World.Frames(50);
		Assert.Contains("Green  0 : 0  Yellow\n\n", Device.screen);
	}

	[Fact]
	public void ServerListShowsThisGamesHostsAndJoinsTheChosenOne()
	{
		World.Load("loader");
		World.Click("Serverlist");
		Assert.Contains("No Servers found.", Device.screen);

		MasterServer.hosts.Add(new HostData { gameType = "BlobFoot", gameName = "Alpha", connectedPlayers = 3, playerLimit = 8, passwordProtected = true, ip = new[] { "127.0.0.5" }, port = 25700 });
		MasterServer.hosts.Add(new HostData { gameType = "Other", gameName = "Elsewhere", ip = new[] { "127.0.0.6" } });
		var natHost = new HostData { gameType = "BlobFoot", gameName = "Gamma", useNat = true, ip = new[] { "127.0.0.8" } };
		MasterServer.hosts.Add(natHost);
		// Only hosts whose gameType is BlobFoot are listed. A password-protected host gets a
		// leading star, and each host shows its players and limit.
		World.Click("Refresh Servers");
		Assert.Contains("*Alpha 3 / 8", Device.screen);
		Assert.Contains("Gamma", Device.screen);
		Assert.DoesNotContain("Elsewhere", Device.screen);

		MasterServer.hosts.Add(new HostData { gameType = "BlobFoot", gameName = "Beta", connectedPlayers = 1, playerLimit = 4, ip = new[] { "127.0.0.7" }, port = 25701 });
		// A host added after the click does not appear within 400 frames but does by frame 500, so
		// the list refreshes on its own somewhere in that span.
		World.Frames(400);
		Assert.DoesNotContain("Beta", Device.screen);
		World.Frames(100);
		Assert.Contains("Beta 1 / 4", Device.screen);

		// Connect reaches Alpha's address and port, and the typed password is lowercased just as
		// on the server side.
		World.Type("Password:", "PassWord");
		World.Click("Connect");
		Assert.True(Network.isClient);
		Assert.Equal("127.0.0.5", Network.connectedTo);
		Assert.Equal(25700, Network.connectedPort);
		Assert.Equal("password", Network.connectPassword);

		// After a test result without NAT punchthrough, NAT hosts such as Gamma are left out of
		// the list while Delta is still shown.
		Test(ConnectionTesterStatus.PrivateIPNoNATPunchthrough);
		World.Click("Serverlist");
		MasterServer.hosts.Add(natHost);
		MasterServer.hosts.Add(new HostData { gameType = "BlobFoot", gameName = "Delta", ip = new[] { "127.0.0.9" } });
		World.Click("Refresh Servers");
		Assert.DoesNotContain("Gamma", Device.screen);
		Assert.Contains("Delta", Device.screen);
	}

	[Fact]
	public void ConnectToIpWithAndWithoutPassword()
	{
		World.Load("loader");
		World.Click("Connect to IP");
		World.Type("Host-IP:", "127.1.2.3");
		World.Type("Host-IP:#2", "25710");
		World.Type("Password:", "Secret");
		// Ticking Is LAN game once gives useNat true, and ticking it again below gives false.
		World.Click("Is LAN game:");
		World.Click("Connect");
		Assert.Equal("127.1.2.3:25710", Network.connectedTo + ":" + Network.connectedPort);
		Assert.Equal("secret", Network.connectPassword);
		Assert.True(Network.useNat);

		Network.Disconnect();
		World.Frames(1);
		World.Type("Password:", "");
		World.Click("Is LAN game:");
		World.Click("Connect");
		// An emptied password field connects with an empty password.
		Assert.Equal("", Network.connectPassword);
		Assert.False(Network.useNat);
	}

	[Fact]
	public void OptionsChangeNameVolumeLanguageAndAimAssistance()
	{
		World.Load("loader");
		World.Click("Options");
		World.Type("Nickname:", "ABCDEFGHIJKLMNOPQ");
		World.Type("Volume:", "55");
		World.Click("Aim assistance:");
		// The nickname is cut to 14 characters: 17 are typed and the first 14 are kept.
		Assert.Equal("ABCDEFGHIJKLMN", Global.playerName);
		Assert.Equal(55, Global.volume);
		Assert.True(Global.aimhelp);
		World.Click("deutsch");
		World.Frames(1);
		Assert.Contains("Spitzname:", Device.screen);
		World.Click("english");
		World.Frames(1);
		Assert.Contains("Nickname:", Device.screen);
	}

	[Fact]
	public void CreditsShowTheirText()
	{
		World.Load("loader");
		World.Click("Credits");
		Assert.Contains("== Credits ==\nGame By:", Device.screen);
	}

	[Fact]
	public void QuitSavesTheSettingsAndEnds()
	{
		World.Load("loader");
		World.Click("Options");
		World.Type("Nickname:", "Leaver");
		World.Click("Quit");
		// PlayerLoop.quit records that the game ended. LoadIni reading Leaver back shows that the
		// settings were saved first.
		Assert.True(PlayerLoop.quit);
		Global.playerName = "Other";
		iniManager.LoadIni();
		Assert.Equal("Leaver", Global.playerName);
	}

	[Fact]
	public void ConnectionErrorsAreShownOnceAndTheMasterServerIsSwitched()
	{
		World.Load("loader");
		GameObject menu = Menu.gameObject;
		// On the main screen the error is shown with its code. With Options open, the first
		// ConnectionFailed is not shown, but a repeated one is.
		menu.SendMessage("OnFailedToConnect", NetworkConnectionError.InvalidPassword);
		World.Frames(1);
		Assert.Contains("== Error! ==\nCould not Connect\n\n(InvalidPassword)", Device.screen);
		World.Click("Options");
		menu.SendMessage("OnFailedToConnect", NetworkConnectionError.ConnectionFailed);
		World.Frames(1);
		Assert.DoesNotContain("Could not Connect", Device.screen);
		menu.SendMessage("OnFailedToConnect", NetworkConnectionError.ConnectionFailed);
		World.Frames(1);
		Assert.Contains("(ConnectionFailed)", Device.screen);

		World.Click("Options");
		// A plain Disconnected shows nothing, while LostConnection shows the lost-connection
		// message with its reason.
		menu.SendMessage("OnDisconnectedFromServer", NetworkDisconnection.Disconnected);
		World.Frames(1);
		Assert.DoesNotContain("Lost Connection", Device.screen);
		menu.SendMessage("OnDisconnectedFromServer", NetworkDisconnection.LostConnection);
		World.Frames(1);
		Assert.Contains("Lost Connection to Server\n\n(LostConnection)", Device.screen);

		Assert.Equal("127.0.0.1", MasterServer.ipAddress);
		// A failed connection to the master server moves MasterServer.ipAddress away from
		// 127.0.0.1.
		menu.SendMessage("OnFailedToConnectToMasterServer", NetworkConnectionError.ConnectionFailed);
		Assert.NotEqual("127.0.0.1", MasterServer.ipAddress);
	}

	[Fact]
	public void ConnectionTestSetsMessageAndHostingMode()
	{
		var expected = new[]
		{
			(ConnectionTesterStatus.Error, "Problem determining NAT capabilities", true),
			(ConnectionTesterStatus.PrivateIPNoNATPunchthrough, "Cannot do NAT punchthrough", true),
			(ConnectionTesterStatus.PrivateIPHasNATPunchThrough, "NAT punchthrough capable.", true),
			(ConnectionTesterStatus.PublicIPIsConnectable, "Directly connectable", false),
		};
		// Each status fixes how the message starts and whether a hosted server would use NAT.
		// filterNATHosts is on only for the status without punchthrough.
		foreach (var (status, message, nat) in expected)
		{
			Test(status);
			Assert.StartsWith(message, World.Field<string>(Menu, "testMessage"));
			Assert.Equal(nat, World.Field<bool>(Menu, "serverUseNat"));
			Assert.Equal(status == ConnectionTesterStatus.PrivateIPNoNATPunchthrough, World.Field<bool>(Menu, "filterNATHosts"));
		}

		// A blocked public port first reports no NAT. Within 500 frames serverUseNat turns on and
		// testing is marked done.
		Test(ConnectionTesterStatus.PublicIPPortBlocked);
		Assert.StartsWith("Non-connectable public IP address (port 25678 blocked), running", World.Field<string>(Menu, "testMessage"));
		Assert.False(World.Field<bool>(Menu, "serverUseNat"));
		World.Frames(500);
		Assert.True(World.Field<bool>(Menu, "serverUseNat"));
		Assert.True(World.Field<bool>(Menu, "doneTesting"));
	}

	/// <summary>
	/// Resets the world, presets the connection-test status, loads the menu and opens Options. The
	/// final frame gives the test its first run.
	/// </summary>
	static void Test(ConnectionTesterStatus status)
	{
		World.Reset();
		Network.testStatus = status;
		World.Load("loader");
		World.Click("Options");
		World.Frames(1);
	}
}
