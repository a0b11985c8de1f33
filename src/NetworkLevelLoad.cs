/*
 * Runs the networked match lobby and the hand-off into the match level. While connected outside
 * "1_Stadium", Update reports each peer's chosen team every 0.33 seconds: the server applies it
 * through SetTeam and relays it, clients send it to the server, and the server also pushes the
 * match length. The three team lists fill the lobby columns. When the server presses Start, every
 * peer turns them into Global.playersArray before the buffered LoadLevel RPC swaps levels. OnGUI
 * draws the lobby and chat windows before the match and the Esc menu inside "1_Stadium", and
 * disconnecting clears all lists.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[System.Serializable]
[RequireComponent(typeof (NetworkView))]
public class NetworkLevelLoad : MonoBehaviour
{
    public string[] supportedNetworkLevels = new[] {"mylevel"};
    public string disconnectedLevel = "loader";
    public GUISkin thisGUISkin;
    /// <summary>
    /// Team lists of cPlayer entries; SetTeam keeps each NetworkPlayer on at most one of them, and
    /// DeletePlayer removes a player who leaves.
    /// </summary>
    private Array teamAarray = new Array();
    private Array teamBarray = new Array();
    private Array specatorsArray = new Array();
    private Rect windowRect = new Rect(22, 30, 764, 300);
    private Rect windowRectChat = new Rect(22, 340, 764, 220);
    private Rect windowIngame = new Rect(120, 150, 660, 300);
    private int columnWidthThird;
    private int columnWidthHalfIngame;
    /// <summary>
    /// Prefix of the last loaded level; Start sends this plus one, so each new load gets a fresh
    /// prefix.
    /// </summary>
    private int lastLevelPrefix;
    /// <summary>
    /// Seconds between team reports in Update, about three per second.
    /// </summary>
    private float updateIntervall = 0.33f;
    private float nextUpdateTime;
    private GameMenu conGuiScript;
    private string myUniqueIdent = string.Empty;
    private bool initMyPlayerFlag;
    /// <summary>
    /// Match length in minutes; the server sets it from the slider and clients receive it through
    /// SyncOptionsWithClients.
    /// </summary>
    private float gameLenSliderValue = 6;
    private int maxChatTextLen = 128;
    private string chatText = string.Empty;
    private Vector2 scrollPosition;
    private Array chatEntries = new Array();
    private int maxChatEntries = 32;

    public void Start()
    {
        // Group 1 holds this component's RPCs, so Start can clear them with RemoveRPCsInGroup(1)
        // alongside group 0.
        networkView.group = 1;
        conGuiScript = (GameMenu)GetComponent(typeof (GameMenu));
        Global.myPlayer = new cPlayer();
        // Column widths are the window widths scaled and truncated: 764 * 0.3 gives 229, and 660 *
        // 0.47 gives 310.
        columnWidthThird = (int)(windowRect.width*0.3f);
        columnWidthHalfIngame = (int)(windowIngame.width*0.47f);
    }

    public void OnDisconnectedFromServer()
    {
        // Reset so Update fills in Global.myPlayer again on the next connection.
        initMyPlayerFlag = false;
        teamAarray.Clear();
        teamBarray.Clear();
        specatorsArray.Clear();
        chatEntries.Clear();
        Application.LoadLevel(disconnectedLevel);
    }

    public void OnPlayerDisconnected(NetworkPlayer player)
    {
        DeletePlayer(player);
    }

    public void OnGUI()
    {
        GUI.skin = thisGUISkin;

        if (!(Network.peerType == NetworkPeerType.Disconnected))
        {
            // In the match level only the Esc menu and the name toggle are handled; every other
            // level shows the lobby.
            if (Application.loadedLevelName == "1_Stadium")
            {
                if (Input.GetButtonDown("Esc"))
                {
                    // ResetInputAxes keeps the same press from being read again by other scripts
                    // this frame.
                    Input.ResetInputAxes();
                    Global.showIngameMenu = !Global.showIngameMenu;
                    Screen.showCursor = Global.showIngameMenu;
                }
                if (Global.showIngameMenu)
                {
                    // The in-game menu and the lobby both use window id 0, and they are never
                    // drawn in the same frame.
                    windowIngame = GUILayout.Window(0, windowIngame, id => GUIIngameMenu(), "Menu");
                }

                // Name toggling is skipped while in-game chat is active.
                if (!Global.inGameChatActive)
                {
                    if (Input.GetButtonDown("NameDisplay"))
                    {
                        Input.ResetInputAxes();
                        Global.displayNames = !Global.displayNames;
                    }

                    if (Input.GetButton("ChangeTeam"))
                    {
                    }
                }
            }
            else
            {
                windowRect = GUILayout.Window(0, windowRect, id => GUILobbyWindow(), "Setup Match");
                windowRectChat = GUILayout.Window(1, windowRectChat, id => GUILobbyChat(), "Chat");
            }
        }
    }

    public void Update()
    {
        // Throttled by updateIntervall; the next time is only advanced outside the match level, so
        // inside it the check passes every frame but does nothing.
        if (Time.time > nextUpdateTime)
        {
            if (!(Network.peerType == NetworkPeerType.Disconnected))
            {
                if (Application.loadedLevelName != "1_Stadium")
                {
                    nextUpdateTime = Time.time + updateIntervall;
                    // On the first tick after connecting, the local player starts as a spectator
                    // named Global.playerName.
                    if (!initMyPlayerFlag)
                    {
                        initMyPlayerFlag = true;
                        Global.myPlayer.netPlayer = Network.player;
                        Global.myPlayer.name = Global.playerName;
                        Global.myPlayer.team = eTeamID.spectator;
                    }

                    if (Network.isServer)
                    {
                        // The server applies its own team directly (SetTeam relays it) and pushes
                        // the match length to all clients.
                        SetTeam(Global.myPlayer.netPlayer, Global.myPlayer.name, (int) Global.myPlayer.team);
                        networkView.RPC("SyncOptionsWithClients", RPCMode.Others, gameLenSliderValue);
                    }
                    else
                    {
                        // Clients only report; the server applies the change and relays it back to
                        // every peer. The team travels as an int, which SetTeam matches against 1,
                        // 2 and 3.
                        networkView.RPC("SetTeam", RPCMode.Server, Global.myPlayer.netPlayer, Global.myPlayer.name,
                            Convert.ToInt32(Global.myPlayer.team));
                    }
                }
            }
        }
    }

    public void GUILobbyWindow()
    {
        GUILayout.BeginHorizontal();
        GUILayout.Label(TeamToString(eTeamID.teamA), GUILayout.MinWidth(columnWidthThird));
        GUILayout.Label(TeamToString(eTeamID.teamB), GUILayout.MinWidth(columnWidthThird));
        GUILayout.Label(TeamToString(eTeamID.spectator), GUILayout.MinWidth(columnWidthThird));
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        // Join buttons only change the local choice; the next Update tick sends it.
        if (GUILayout.Button("Join"))
        {
            Global.myPlayer.team = eTeamID.teamA;
        }

        if (GUILayout.Button("Join"))
        {
            Global.myPlayer.team = eTeamID.teamB;
        }

        if (GUILayout.Button("Join"))
        {
            Global.myPlayer.team = eTeamID.spectator;
        }
        GUILayout.EndHorizontal();
        GUILayout.Space(20);
        GUILayout.BeginHorizontal();
        int time = (int) gameLenSliderValue;
        GUILayout.Label("Time in min.: " + time);
        if (Network.isServer)
        {
            // The slider starts at the current duration in minutes, within 1 to 15. The value is
            // truncated, so 6.7 gives 6 minutes and a gameDuration of 360.
            gameLenSliderValue = GUILayout.HorizontalSlider(Global.gameDuration / 60, 1, 15, GUILayout.Width(420));
            time = (int) gameLenSliderValue;
            Global.gameDuration = time*60;
        }
        GUILayout.EndHorizontal();

        GUILayout.FlexibleSpace();

        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();

        if (Network.isServer)
        {
            if (GUILayout.Button("Start", GUILayout.Width(columnWidthThird)))
            {
                // Clearing buffered RPCs in groups 0 and 1 keeps peers who join later from
                // replaying lobby traffic; the LoadLevel call below is buffered after the clear.
                Network.RemoveRPCsInGroup(0);
                Network.RemoveRPCsInGroup(1);
                // Every peer builds Global.playersArray from its own copy of the lists before the
                // level changes.
                WriteInGamePlayerArray();
                networkView.RPC("WriteInGamePlayerArray", RPCMode.Others);
                networkView.RPC("LoadLevel", RPCMode.AllBuffered, supportedNetworkLevels[0], lastLevelPrefix + 1);
            }
        }

        if (GUILayout.Button("Disconnect", GUILayout.Width(columnWidthThird)))
        {
            // Cleared so Update sets up the player again after a later reconnect.
            initMyPlayerFlag = false;
            if (Network.isServer)
            {
                // Only the host is registered on the master server.
                MasterServer.UnregisterHost();
            }
            Screen.showCursor = true;
            Network.Disconnect();
        }
        GUILayout.EndHorizontal();
    }

    public void GUILobbyChat()
    {
        GUILayout.Space(26);
        scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUILayout.Width(732), GUILayout.Height(100));
        // Entries are joined into one label, each preceded by a newline.
        string textCat = null;
        foreach (string str in chatEntries)
        {
            textCat = textCat + "\n" + str;
        }
        GUILayout.Label(textCat);
        GUILayout.EndScrollView();

        GUILayout.Space(5);
        GUILayout.BeginHorizontal();

        chatText = GUILayout.TextField(chatText, maxChatTextLen, GUILayout.Width(500));
        // Enter or Send posts the message; empty text is ignored.
        if (GUILayout.Button("Send") || (Input.GetKeyDown(KeyCode.Return)))
        {
            if (chatText != string.Empty)
            {
                chatText = Global.playerName + ":  " + chatText;
                // Added locally through the same coroutine that the RPC runs on other peers.
                StartCoroutine(AddChatEntry(chatText));
                networkView.RPC("AddChatEntry", RPCMode.Others, chatText);
                chatText = string.Empty;
            }
        }
        GUILayout.EndHorizontal();
    }

    [RPC]
    public System.Collections.IEnumerator AddChatEntry(string str)
    {
        chatEntries.Add(str);
        // Keeps at most 32 entries by dropping the oldest.
        if (chatEntries.length > maxChatEntries)
        {
            chatEntries.RemoveAt(0);
        }
        // Waits a frame, then sets y far past the content so the view shows the newest lines; 32
        // entries give 3200.
        yield return null;
        scrollPosition.y = chatEntries.length*100;
        yield break;
    }

    [RPC]
    public void SyncOptionsWithClients(float gameLen)
    {
        // Mirrors the server's slider: 6.7 becomes 6 minutes and a gameDuration of 360.
        gameLenSliderValue = gameLen;
        int time = (int) gameLen;
        Global.gameDuration = time*60;
    }

    [RPC]
    public void WriteInGamePlayerArray()
    {
        // Team A fills the front and team B follows, with spectators left out. With 2 and 3
        // players the array has 5 slots: indices 0-1 hold team A and 2-4 hold team B.
        var tmpLen = teamAarray.length + teamBarray.length;
        Global.playersArray = new Array(new cPlayer[tmpLen]);
        int i;
        for (i = 0; i < teamAarray.length; i++)
        {
            Global.playersArray[i] = new cPlayer();
            Global.playersArray[i] = (cPlayer) teamAarray[i];
            ((cPlayer) Global.playersArray[i]).team = eTeamID.teamA;
        }

        for (; i < tmpLen; i++)
        {
            Global.playersArray[i] = new cPlayer();
            // i continues from teamAarray.length, so subtracting it indexes team B from 0.
            Global.playersArray[i] = (cPlayer) teamBarray[i - teamAarray.length];
            ((cPlayer) Global.playersArray[i]).team = eTeamID.teamB;
        }
    }

    public void GUIIngameMenu()
    {
        if (Network.isServer)
        {
            // Only the server sees this button, and it just raises Global.restartFlag.
            if (GUILayout.Button("Restart Match"))
            {
                Global.restartFlag = true;
            }
        }

        if (GUILayout.Button("Disconnect"))
        {
            Global.myPlayer.team = eTeamID.spectator;
            if (Network.isServer)
            {
                MasterServer.UnregisterHost();
            }
            Screen.showCursor = true;
            Network.Disconnect();
        }

        string teamAgoalCounter = null;
        string teamBgoalCounter = null;

        GUILayout.Space(20);
        GUILayout.Label("Goals:");
        GUILayout.Space(12);
        GUILayout.BeginHorizontal();
        GUILayout.Label(teamAgoalCounter, GUILayout.MinWidth(columnWidthHalfIngame));
        GUILayout.Label(teamBgoalCounter, GUILayout.MinWidth(columnWidthHalfIngame));
        GUILayout.EndHorizontal();
        // The drag rect covers the whole window, so it can be dragged from anywhere inside it.
        GUI.DragWindow(new Rect(0, 0, 1000, 1000));
    }

    /// <summary>
    /// Builds one lobby column: a title, a blank line, then one name per line. An unlisted id
    /// returns null.
    /// </summary>
    public string TeamToString(eTeamID id)
    {
        string text = null;
        int i;
        switch (id)
        {
            case eTeamID.teamA:
                text = "Team A\n\n";
                for (i = 0; i < teamAarray.length; i++)
                {
                    text = (text + ((cPlayer) teamAarray[i]).name) + "\n";
                }
                break;
            case eTeamID.teamB:
                text = "Team B\n\n";
                for (i = 0; i < teamBarray.length; i++)
                {
                    text = (text + ((cPlayer) teamBarray[i]).name) + "\n";
                }
                break;
            case eTeamID.spectator:
                text = "Spectators\n\n";
                for (i = 0; i < specatorsArray.length; i++)
                {
                    text = (text + ((cPlayer) specatorsArray[i]).name) + "\n";
                }
                break;
        }
        return text;
    }

    [RPC]
    public void SetTeam(NetworkPlayer netPlayer, string name, int id)
    {
        // The server relays each change to all clients, so every peer's lists follow the server's.
        if (Network.isServer)
        {
            networkView.RPC("SetTeam", RPCMode.Others, netPlayer, name, id);
        }
        // The new entry goes on the matching list: id 2 to team A, 3 to team B, 1 to spectators.
        var tmp = new cPlayer();
        tmp.netPlayer = netPlayer;
        tmp.name = name;

        int j;
        for (j = 0; j < teamAarray.length; j++)
        {
            if (((cPlayer) teamAarray[j]).netPlayer == netPlayer)
            {
                // If the player is already on the requested list, it returns and leaves every list
                // unchanged. Otherwise the old entry is removed, so a player sits on one list
                // only, and any other id removes the player everywhere without adding them.
                if (id == 2)
                {
                    return;
                }
                teamAarray.RemoveAt(j);
                break;
            }
        }
        if (id == 2)
        {
            teamAarray.Push(tmp);
        }
        for (j = 0; j < teamBarray.length; j++)
        {
            if (((cPlayer) teamBarray[j]).netPlayer == netPlayer)
            {
                if (id == 3)
                {
                    return;
                }
                teamBarray.RemoveAt(j);
                break;
            }
        }
        if (id == 3)
        {
            teamBarray.Push(tmp);
        }
        for (j = 0; j < specatorsArray.length; j++)
        {
            if (((cPlayer) specatorsArray[j]).netPlayer == netPlayer)
            {
                if (id == 1)
                {
                    return;
                }
                specatorsArray.RemoveAt(j);
                break;
            }
        }
        if (id == 1)
        {
            specatorsArray.Push(tmp);
        }
    }

    /// <summary>
    /// Switches this peer to the new level under a new network level prefix.
    /// </summary>
    [RPC]
    public System.Collections.IEnumerator LoadLevel(string level, int levelPrefix)
    {
        Debug.Log("Loading level " + level + " with prefix " + levelPrefix);
        lastLevelPrefix = levelPrefix;
        Global.ResetValues();
        // Sending on group 0 and the message queue stay off during the load, so no messages are
        // sent or handled mid-switch. The new prefix tags later messages for the new level.
        Network.SetSendingEnabled(0, false);
        Network.isMessageQueueRunning = false;
        Network.SetLevelPrefix(levelPrefix);
        Application.LoadLevel(level);
        // Two frames pass so the loaded level's objects exist before messages resume.
        yield return null;
        yield return null;
        Network.isMessageQueueRunning = true;
        Network.SetSendingEnabled(0, true);
        // Every object gets OnNetworkLoadedLevel; objects without that method are skipped
        // silently.
        foreach (GameObject go in FindObjectsOfType(typeof (GameObject)))
        {
            go.SendMessage("OnNetworkLoadedLevel", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Removes the player's first match, searching team A, then team B, then spectators.
    /// </summary>
    public void DeletePlayer(NetworkPlayer player)
    {
        for (int i = 0; i < teamAarray.length; i++)
        {
            if (player == ((cPlayer) teamAarray[i]).netPlayer)
            {
                teamAarray.RemoveAt(i);
                return;
            }
        }
        for (int i = 0; i < teamBarray.length; i++)
        {
            if (player == ((cPlayer) teamBarray[i]).netPlayer)
            {
                teamBarray.RemoveAt(i);
                return;
            }
        }
        for (int i = 0; i < specatorsArray.length; i++)
        {
            if (player == ((cPlayer) specatorsArray[i]).netPlayer)
            {
                specatorsArray.RemoveAt(i);
                break;
            }
        }
    }

    public void Main()
    {
        DontDestroyOnLoad(this);
    }
}
