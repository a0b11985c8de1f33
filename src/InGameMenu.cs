/*
 * Runs the in-game session menu and keeps the shared player list (Global.playersArray) consistent
 * across server and clients. When a client connects, the server sends it InitNewPlayer, then one
 * JoinTeam per known player, then InitPlayersDone. Every team change goes through JoinTeam, which
 * the server relays to the others before applying it. Each second the server pushes ball-contact
 * counts, from which clients derive ping and interpolation. OnGUI shows at most one of the menu,
 * stats or help windows per frame, all with window id 0.
 */
using System;
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(NetworkView))]
public class InGameMenu : MonoBehaviour {

	//Ingame Einstellungen
	public string disconnectedLevel = "loader";
	
	public GUISkin thisGUISkin;

	public GameObject playerPrefab;
	public GameObject footballPrefab;
	
	public Texture f1HelpTextureDE;
	public Texture f1HelpTextureEN;

	//interne Variablen
	private Rect windowIngame = new Rect(102, 130, 660, 300);
	private Rect windowIngameStats = new Rect(102 + 3, 130, 660, 300);
	private Rect windowIngameHelp = new Rect(102, 130, 660, 300);
	
	/// <summary>
	/// Set in Start from windowIngame's width: 660 * 0.47 = 310 and 660 * 0.30 = 198.
	/// </summary>
	private int columnWidthHalfIngame;
	private int columnWidthThirdIngame;
	
	private GameMenu gameMenu;
	
	/// <summary>
	/// Cached display strings, rebuilt by GUIIngameStats at most once per updateStatsIntervall
	/// rather than every GUI pass.
	/// </summary>
	private string teamAplayers = "-";
	private string teamBplayers = "-";
	private string specPlayers = "-";
	private string scorerStr = "";
	private string g1 = "0";
	private string g2 = "0";
	private string c1 = "0 %";
	private string c2 = "0 %";
	private string bpA = "0 %";
	private string bpB = "0 %";
	
	/// <summary>
	/// Time.time after which GUIIngameStats rebuilds the cached strings.
	/// </summary>
	private double updateStatsTime = 0;
	public float updateStatsIntervall = 1;
	/// <summary>
	/// Server-side time after which contact counts are next sent to clients.
	/// </summary>
	private double updateClientStatsTime = 0;
	
	private string screenshotFileName = "BlobFoot_Screenshot_";
	
	public void Start () {
		// The local player starts as a spectator with no avatar; an avatar is only created once
		// JoinTeam puts it in a team.
		gameMenu = (GameMenu) FindObjectOfType(typeof(GameMenu));
		Global.myPlayer = new cPlayer();
		Global.myPlayer.netPlayer = Network.player;
		Global.myPlayer.name = Global.playerName;
		Global.myPlayer.team = eTeamID.spectator;
		columnWidthHalfIngame = (int)(windowIngame.width * 0.47f);
		columnWidthThirdIngame = (int)(windowIngame.width * 0.30f);
		// Only the server spawns the ball; Network.Instantiate creates it on clients too.
		if(Network.isServer)
			Network.Instantiate(footballPrefab, new Vector3(0f, 1f, 0f), Quaternion.identity, 0);
	}
	
	public void Update () {
		if(Global.changeNameFlag) {
			Global.changeNameFlag = false;
			// The server calls JoinTeam directly because it cannot send an RPC to itself; JoinTeam
			// then relays the change to the others.
			if(Network.isServer)
				JoinTeam(Global.myPlayer.netPlayer, Global.myPlayer.name, ((int)Global.myPlayer.team));
			else
				networkView.RPC("JoinTeam",RPCMode.Server,Global.myPlayer.netPlayer, Global.myPlayer.name, System.Convert.ToInt32(Global.myPlayer.team));
		}
		
		if(Network.isServer) {
			if(Time.time > updateClientStatsTime) {
				// Also serves as the clients' ping probe, since UpdateClientIngameStats measures
				// the message's delivery delay.
				networkView.RPC("UpdateClientIngameStats",RPCMode.Others, Statistic.teamAballContacts, Statistic.teamBballContacts);
				updateClientStatsTime = Time.time + 1.0f;
			}
			if(Global.restartServerFlag) {
				MasterServer.UnregisterHost();
				Network.Disconnect();	
			}
		}
	}
	
	public void OnApplicationQuit() {
		// The host is unregistered only by the server, but settings are saved on every quit, even
		// when not connected.
		if(Network.peerType != NetworkPeerType.Disconnected) {
			if(Network.isServer)
				MasterServer.UnregisterHost();
			Network.Disconnect();
		}
		iniManager.SaveIni();//Einstellungen speichern
		Debug.Log("Disconnecting and shuting down");	
	}

	public void OnDisconnectedFromServer( ) {
		// Clears the list so a later session does not start with stale entries.
		Global.playersArray.Clear();
		MasterServer.dedicatedServer = false;
		Application.LoadLevel(disconnectedLevel);
	}	
	
	public void OnPlayerDisconnected( NetworkPlayer player ) {//auf dem Server
		// Removes the player locally, then on all others; RemoveRPCs keeps that player's buffered
		// calls, such as SetTeamNameAndPos, from being replayed to later joiners.
		DeletePlayer(player);
		networkView.RPC("DeletePlayer", RPCMode.Others, player);
		Debug.Log("Server destroying player");
		Network.RemoveRPCs(player);
		Network.DestroyPlayerObjects(player);
	}
	
	public void OnPlayerConnected( NetworkPlayer player ) {//auf dem Server
		// Sent in this order: game state, then each known player via JoinTeam targeted only at the
		// newcomer, then InitPlayersDone to mark the list as complete.
		networkView.RPC("InitNewPlayer", player, Global.version, Global.timeElapsed, Global.gameDuration, Global.gameOverFlag, Statistic.goalsA, Statistic.goalsB, Global.football.position);
		cPlayer tempPlayer;
		for(int i = 0; i < Global.playersArray.length; i++) {
			tempPlayer = (cPlayer)Global.playersArray[i];
			networkView.RPC("JoinTeam", player, tempPlayer.netPlayer, tempPlayer.name, System.Convert.ToInt32(tempPlayer.team));
		}
		networkView.RPC("InitPlayersDone", player);
	}
	
	[RPC]
	public void InitNewPlayer( string blobVersion, float timeElaps, float dur, bool isGameOver, int goalA, int goalB, Vector3 ballPos) {//auf dem Client; wird aufgerufen, wenn gerade der Client auf dem Server dazu gekommen ist
		// A version mismatch disconnects at once and shows both versions; none of the server's
		// state is applied.
		if(blobVersion != Global.version) {
			Screen.showCursor = true;
			Network.Disconnect();
			gameMenu.ThrowError("Server is running another version\n\nServer version: " + blobVersion + "\nYour version: " + Global.version + "\n\nMaybe your version of BlobFoot is\nout of date?");
		} else {
			Global.timeElapsed = timeElaps;
			Global.gameDuration = dur;
			Global.gameOverFlag = isGameOver;
			Statistic.goalsA = goalA;
			Statistic.goalsB = goalB;
			Global.football.position = ballPos;
			// RPCMode.All runs JoinTeam locally as well, so the player's own entry, still a
			// spectator, is in the list before InitPlayersDone. The server's relay of the same
			// call is absorbed because JoinTeam finds the existing entry.
			networkView.RPC("JoinTeam",RPCMode.All,Global.myPlayer.netPlayer, Global.myPlayer.name, System.Convert.ToInt32(Global.myPlayer.team));
		}
	}
	
	[RPC]
	public void InitPlayersDone () { //Auf dem Client
		Global.initPlayersDone = true;
		int i;
		cPlayer tPlayer;
		string tName = Global.myPlayer.name;
		bool done = false;
		bool found = false;
		// Counts matches of tName; one match is taken as the player's own entry, and a second
		// means a clash. Example: two entries named "Bob" give "Bob1", then the scan repeats with
		// "Bob1". Suffixes are always added to the original name, so a further clash gives "Bob2",
		// not "Bob11".
		int cnt = 1;
		//Spieler durchsuchen, ob Namen gleich sind
		while(!done) {
			found = false;
			done = true;
			for(i = 0; i < Global.playersArray.length; i++) {
				tPlayer = (cPlayer)Global.playersArray[i];
				if(tPlayer.name == tName)
					if(!found)
						found = true;
					else {
						tName = (Global.myPlayer.name).ToString() + (cnt).ToString();
						done = false;
						cnt++;
						break;
					}
			}
		}
		// Only the local name changes here; the list entry keeps the old name.
		if(tName != Global.myPlayer.name)
			Global.myPlayer.name = tName;
	}

	public void OnGUI () {
		GUI.skin = thisGUISkin;
		if(Network.peerType != NetworkPeerType.Disconnected) {
			if(Input.GetButtonDown("Esc")) {
				// Resets input so the same key press is not seen again by other scripts this
				// frame.
				Input.ResetInputAxes();
				Global.showIngameMenu = !Global.showIngameMenu;
				Screen.showCursor = Global.showIngameMenu;
			}
			// Priority is menu, then stats (held key or game over), then help on F1. They share
			// window id 0, so only one is drawn.
			if(Global.showIngameMenu)
				windowIngame = GUILayout.Window(0, windowIngame, windowId => GUIIngameMenu(), LNG.Get("MENU_MENU"));
			else if(Input.GetButton("ShowStatistics") || Global.gameOverFlag) {
				string title = LNG.Get("GAME_STATS");
				if(Global.gameOverFlag)
					title = LNG.Get("GAME_GAMEOVER");
				// The stats window is drawn with the default skin, and the custom skin is restored
				// afterwards.
				GUI.skin = null;
				windowIngameStats = GUILayout.Window(0, windowIngameStats, windowId => GUIIngameStats(), title);
				GUI.skin = thisGUISkin;
			} else if(Input.GetKey(KeyCode.F1)) 
				windowIngameHelp = GUILayout.Window(0, windowIngameHelp, windowId => GUIIngameHelp(), LNG.Get("GAME_HELP"));
			
			// Skipped while chat is active so typing does not toggle name display.
			if(!Global.inGameChatActive && Input.GetButtonDown("NameDisplay")) {
				Input.ResetInputAxes();
				Global.displayNames = !Global.displayNames;
			}
			if(Input.GetButtonDown("TakeScreenshot")) {
				Input.ResetInputAxes();
				System.DateTime now = System.DateTime.Now;
				// The name uses time of day only (HH-mm-ss).
				string filename = screenshotFileName + now.ToString("HH-mm-ss") + ".png";
				Application.CaptureScreenshot(filename);
			}
		}
	}

	public void GUIIngameMenu () {
		// A dedicated server has no player of its own, so it gets no team buttons.
		if(!MasterServer.dedicatedServer) {
			GUILayout.BeginHorizontal();
				// noTeam means no button was pressed this pass.
				eTeamID id = eTeamID.noTeam;
				if(GUILayout.Button("Join Green", GUILayout.MinWidth(columnWidthThirdIngame)))
					id = eTeamID.teamA;
				if(GUILayout.Button("Join Yellow", GUILayout.MinWidth(columnWidthThirdIngame)))
					id = eTeamID.teamB;
				GUILayout.FlexibleSpace();
				if(GUILayout.Button("Join Specs", GUILayout.MinWidth(columnWidthThirdIngame)))
					id = eTeamID.spectator;
				// A pending name change rejoins the current team so the new name is sent.
				if(Global.changeNameFlag) {
					Global.changeNameFlag = false;
					id = Global.myPlayer.team;
				}
				if(id != eTeamID.noTeam) {
					Global.showIngameMenu = false;
					Screen.showCursor = false;
					if(Network.isServer)
						JoinTeam(Global.myPlayer.netPlayer, Global.myPlayer.name, ((int)id));
					else
						networkView.RPC("JoinTeam",RPCMode.Server,Global.myPlayer.netPlayer, Global.myPlayer.name, System.Convert.ToInt32(id));
				}
			GUILayout.EndHorizontal();
		}
		
		if(Network.isServer)
			if(GUILayout.Button(LNG.Get("GAME_RESTART")))
				Global.restartFlag = true;
				
		if(GUILayout.Button(LNG.Get("GAME_DISCONNECT"))) {
			if(Network.isServer)
				MasterServer.UnregisterHost();
			Screen.showCursor = true;
			Network.Disconnect();
		}
		// The drag area is larger than the window, so the whole window works as a drag handle.
		GUI.DragWindow(new Rect (0, 0, 1000, 1000));
	}
	
	public void GUIIngameStats () {
		int valWidth = 50;
		// 660 * 0.16 = 105.6 pixels for the label column.
		float firstColWidth = windowIngame.width * 0.16f;
		if(Time.time > updateStatsTime) {//Statistik nur alle updateStatsIntervall aus Variablen holen
			cPlayer tempPlayer;
			int i;
			teamAplayers = "-";
			teamBplayers = "-";
			specPlayers = "-";
			// Names are joined with ", ", and "-" remains when a group is empty. Players in noTeam
			// are listed nowhere.
			for(i = 0; i < Global.playersArray.length; i++) {
				tempPlayer = (cPlayer)Global.playersArray[i];
				if(tempPlayer.team == eTeamID.teamA)
					if(teamAplayers == "-")
						teamAplayers = tempPlayer.name;
					else
						teamAplayers += ", " + tempPlayer.name;
				else if(tempPlayer.team == eTeamID.teamB)
					if(teamBplayers == "-")
						teamBplayers = tempPlayer.name;
					else
						teamBplayers += ", " + tempPlayer.name;
				else if(tempPlayer.team == eTeamID.spectator)
					if(specPlayers == "-")
						specPlayers = tempPlayer.name;
					else
						specPlayers += ", " + tempPlayer.name;
			}
			g1 = Statistic.goalsA.ToString();
			g2 = Statistic.goalsB.ToString();
			scorerStr = "";
			for(i = 0; i < Statistic.goalStats.length; i++)
				scorerStr += Statistic.goalStats[i] + "\n";
			
			float wholeBallContacts = Statistic.teamAballContacts + Statistic.teamBballContacts;
			int tempContactPercent;
			// The > 0 checks avoid 0/0 when there are no contacts. Example: A = 3, B = 1 gives 75
			// % and 25 %. Truncation can make the two values add up to less than 100, as 1 and 2
			// give 33 % and 66 %.
			if(Statistic.teamAballContacts > 0) {
				tempContactPercent = (int)((Statistic.teamAballContacts / wholeBallContacts)*100f);
				c1 = tempContactPercent.ToString() + " %";
			} else 
				c1 = "0 %";
			if(Statistic.teamBballContacts > 0) {
				tempContactPercent = (int)((Statistic.teamBballContacts / wholeBallContacts)*100f);
				c2 = tempContactPercent.ToString() + " %";
			} else 
				c2 = "0 %";
				
			// Adding 0.01 prevents division by zero. B is 100 minus A, so the two always add up to
			// 100. Example: 30 s and 10 s give 30 / 40.01, which is 74 %, and 26 %.
			float ballTimer = Statistic.ballPosATime + Statistic.ballPosBTime + 0.01f;
			int tempBallPossession;
			tempBallPossession = (int)((Statistic.ballPosATime / ballTimer)*100f);
			bpA = tempBallPossession.ToString() + " %";
			tempBallPossession = 100 - tempBallPossession;
			bpB = tempBallPossession.ToString() + " %";
			updateStatsTime = Time.time + updateStatsIntervall;	
		}
		
		GUILayout.BeginHorizontal();//Ping
			GUILayout.Label(LNG.Get("GAME_PING") , GUILayout.Width(firstColWidth));
			GUILayout.Label(Global.ping.ToString() + " ms");
		GUILayout.EndHorizontal();
		GUILayout.Space(4);
		GUILayout.BeginHorizontal();//Spieler in Team A
			GUILayout.Label(LNG.Get("GAME_GREEN") + ":", GUILayout.Width(firstColWidth));
			GUILayout.Label(teamAplayers);
		GUILayout.EndHorizontal();
		GUILayout.Space(4);
		GUILayout.BeginHorizontal();//Spieler in Team B
			GUILayout.Label(LNG.Get("GAME_YELLOW") + ":", GUILayout.Width(firstColWidth));
			GUILayout.Label(teamBplayers);
		GUILayout.EndHorizontal();
		GUILayout.Space(4);
		GUILayout.BeginHorizontal();//Spieler Zuschauer
			GUILayout.Label(LNG.Get("GAME_SPECTATORS"), GUILayout.Width(firstColWidth));
			GUILayout.Label(specPlayers);
		GUILayout.EndHorizontal();	
		GUILayout.Space(20);
		GUILayout.Label(LNG.Get("GAME_GOALS"));
		GUILayout.BeginHorizontal();
		GUILayout.Label(scorerStr, GUILayout.MinWidth(columnWidthHalfIngame));
		//Spielstatistik
		GUILayout.BeginArea(new Rect(columnWidthHalfIngame, (columnWidthHalfIngame * 0.38f), columnWidthHalfIngame, 200));
			GUILayout.BeginHorizontal();
				GUILayout.Label(LNG.Get("GAME_STATS") + ":", GUILayout.MinWidth(columnWidthHalfIngame));
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();//Namen
				GUILayout.Label("", GUILayout.MinWidth(firstColWidth));
				GUILayout.Label(LNG.Get("GAME_GREEN") + ":" , GUILayout.MinWidth(valWidth));
				GUILayout.Label(LNG.Get("GAME_YELLOW") + ":", GUILayout.MinWidth(valWidth));
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();//tore
				GUILayout.Label(LNG.Get("GAME_GOALS"), GUILayout.MinWidth(firstColWidth));
				GUILayout.Label(g1, GUILayout.MinWidth(valWidth));
				GUILayout.Label(g2, GUILayout.MinWidth(valWidth));
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();//ballAkt
				GUILayout.Label(LNG.Get("GAME_POSSESSION"), GUILayout.MinWidth(firstColWidth));
				GUILayout.Label(c1, GUILayout.MinWidth(valWidth));
				GUILayout.Label(c2, GUILayout.MinWidth(valWidth));
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();//ballPos
				GUILayout.Label(LNG.Get("GAME_POSITION"), GUILayout.MinWidth(firstColWidth));
				GUILayout.Label(bpA, GUILayout.MinWidth(valWidth));
				GUILayout.Label(bpB, GUILayout.MinWidth(valWidth));
			GUILayout.EndHorizontal();
		GUILayout.EndArea();
		GUILayout.EndHorizontal();
	}
	
	public void GUIIngameHelp () {
		GUILayout.Space(24);
		// Only "deutsch" selects the German help image; any other language gets the English one.
		if(Global.language == "deutsch")
			GUILayout.Label(f1HelpTextureDE);
		else
			GUILayout.Label(f1HelpTextureEN);
	}
	
	[RPC]
	public void UpdateClientIngameStats (int abc, int bbc, NetworkMessageInfo info) {//Auf dem Client
		// One-way delay of the server's message in milliseconds, taken as an absolute value.
		Global.ping = (int)Mathf.Abs((float)((Network.time - info.timestamp)*1000));
		// Example: tuneInpol 0 and ping 80 give 50 + 40 = 90. Ping 120 gives 110, which is clamped
		// to 100.
		int tempInpol = (int)((50 - Global.tuneInpol) + (Global.ping * 0.5f));
		Global.interpolation = Mathf.Clamp(tempInpol, 50, 100);
		Statistic.teamAballContacts = abc;
		Statistic.teamBballContacts = bbc;
	}

	[RPC]//auf allen Clients; wird vom Client aufgerufen, um nach dem Laden der Map dem Server-Team beizutreten
	public void JoinTeam (NetworkPlayer netPlayer, string name, int id) {
		// The server relays to everyone else before applying the change, so all peers process the
		// same call.
		if(Network.isServer)
			networkView.RPC("JoinTeam",RPCMode.Others, netPlayer, name, id);//an alle verteilen
		// Both candidate positions are computed on every call, even when no avatar is placed.
		Vector3 teamGreenPos = new Vector3( RandomInt.Range(-12f, 12f), 0.05f, RandomInt.Range(-5f, 5f) );
		Vector3 teamYellowPos = new Vector3( RandomInt.Range(-20f, 20f), 0.05f, RandomInt.Range(20f, 22f) );
		for(int i = 0; i < Global.playersArray.length; i++) {
			cPlayer tempPlayer = (cPlayer)Global.playersArray[i];
			if(tempPlayer.netPlayer == netPlayer) {
				// Joining from spectator or noTeam needs a spawn point; a player already in a team
				// keeps its current position.
				bool needsPos = (tempPlayer.team == eTeamID.spectator || tempPlayer.team == eTeamID.noTeam);
				tempPlayer.team = (eTeamID)id;
				tempPlayer.name = name;
				
				if(Global.myPlayer.netPlayer == netPlayer) {//Lokaler Spieler teilt sich dem Server mit
					Global.myPlayer.team = (eTeamID)id;
					Vector3 tPos;
					if(needsPos)
						if(id == (int)eTeamID.teamA || id == (int)eTeamID.teamB)
							tPos = teamGreenPos;
						else
							tPos = teamYellowPos;
					else
						if(id == (int)eTeamID.teamA || id == (int)eTeamID.teamB)
							tPos = Global.myPlayer.transform.position;
						else
							tPos = teamYellowPos;
					
					// An avatar is created only when none exists, so repeated joins reuse it.
					if(Global.myPlayer.transform == null) {
						GameObject player = (GameObject)Network.Instantiate(playerPrefab, tPos, transform.rotation, 0);
						Global.myPlayer.transform = player.transform;
					}
						
					// AllBuffered replays this to players who join later.
					Global.myPlayer.transform.networkView.RPC("SetTeamNameAndPos",RPCMode.AllBuffered, System.Convert.ToInt32(id), name, tPos);
				}
				// Only the first matching entry is updated.
				return;
			}
		}
		cPlayer newPlayer = new cPlayer();
		newPlayer.netPlayer = netPlayer;
		newPlayer.name = name;
		newPlayer.team = (eTeamID)id;
		newPlayer.isAdmin = false;
		// Unknown players are appended. A local player who joins as a spectator gets no avatar.
		Global.playersArray.Push(newPlayer);
		if(Global.myPlayer.netPlayer == netPlayer) {
			Global.myPlayer.name = name;
			Global.myPlayer.team = (eTeamID)id;
			
			if(id == (int)eTeamID.teamA || id == (int)eTeamID.teamB) {
				if(Global.myPlayer.transform == null) {
					GameObject player = (GameObject)Network.Instantiate(playerPrefab, teamGreenPos, transform.rotation, 0);
					Global.myPlayer.transform = player.transform;
				}
				Global.myPlayer.transform.networkView.RPC("SetTeamNameAndPos",RPCMode.AllBuffered, System.Convert.ToInt32(id), name, teamGreenPos);		
			}
		}
	}
	
	[RPC]
	public void DeletePlayer (NetworkPlayer player) {//Auf dem Server und dem Client
		cPlayer tempPlayer;
		for(int i = 0; i < Global.playersArray.length; i++) {
			tempPlayer = (cPlayer)Global.playersArray[i];
			// Removes only the first match and does nothing if the player is not listed.
			if(player == tempPlayer.netPlayer) {
				Global.playersArray.RemoveAt(i);
				break;
			}
		}
	}
	
}
