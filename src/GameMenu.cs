/*
 * Runs the pre-game multiplayer menu with Unity's immediate-mode GUI and legacy networking. OnGUI
 * draws a fixed left menu window and, depending on curGuiWindow, one right-hand window; the menu
 * buttons only change curGuiWindow, and ThrowError switches it to the error window. The right
 * windows read and write private fields and Global settings, then join through Network.Connect or
 * host through Network.InitializeServer and MasterServer.RegisterHost. Update runs the connection
 * test once a window has been chosen, and while this peer is a server it sends the buffered
 * LoadGame RPC, whose coroutine pauses network traffic around the level load.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Unity calls the message methods (Start, Update, OnGUI and the On... network callbacks) by name,
/// so their names and signatures must stay as they are.
/// </summary>
[Serializable]
public class GameMenu : MonoBehaviour
{
    /// <summary>
    /// Serialized public fields such as gameLevelName can be overwritten by values set in the
    /// inspector after these defaults are assigned.
    /// </summary>
    public GameMenu()
        : base()
    {
        this.gameName = "BlobFoot";
        this.gameLevelName = string.Empty;
        this.levelPrefix = 1;
        this.timeoutHostList = 0f;
        // Starting far in the past makes the first ServerBrowserGUI draw request a host list at
        // once: at time 0, 0 > -1000 + 10 holds.
        this.lastHostListRequest = -1000f;
        // Seconds between automatic host list requests in ServerBrowserGUI, compared against real
        // time rather than scaled game time.
        this.hostListRefreshTimeout = 10f;
        this.natCapable = ConnectionTesterStatus.Undetermined;
        this.filterNATHosts = false;
        this.probingPublicIP = false;
        this.serverUseNat = true;
        this.doneTesting = false;
        this.timer = 0f;
        this.isLanGame = true;
        this.testMessage = "Undetermined NAT capabilities";
        this.errorMessage = "no Error";
        // Set after an InvalidPassword failure so that the next failure report is swallowed; see
        // OnFailedToConnect.
        this.blockNextConnectionFailError = false;
        this.windowRectLeft = new UnityEngine.Rect(22f, 30f, 270f, 330f);
        this.windowRectRight = new UnityEngine.Rect(308f, 30f, 470f, 330f);
        // Same position as the right window but shorter; the error window keeps its own rect, so
        // dragging it does not move the other right windows.
        this.windowRectSmall = new UnityEngine.Rect(308f, 30f, 470f, 170f);
        this.menuButtonSpace = 14;
        this.rightColumnWidth = 250;
        this.buttonWidth = 235;
        // While undefined, no right window is drawn and Update does not start the connection test.
        this.curGuiWindow = eActiveGuiWindow.undefined;
        this.serverName = "Servername";
        this.joinPassword = string.Empty;
        this.hostIP = "192.168.1.10";
        this.hostPort = "25678";
        // Slider value in minutes, range 1 to 15; StartServerGUI turns 6 into a gameDuration of
        // 360.
        this.gameLenSliderValue = 6f;
        this.instantStartFlag = false;
    }

    /// <summary>
    /// Points MasterServer at another address and port; only later master server calls, such as the
    /// next RequestHostList, use it.
    /// </summary>
    public void OnFailedToConnectToMasterServer(NetworkConnectionError info)
    {
        Debug.Log(@"OnFailedToConnectToMasterServer: " + info);
        MasterServer.ipAddress = "203.0.113.11";
        MasterServer.port = 23457;
    }

    /// <summary>
    /// Trace: an InvalidPassword failure shows the error and sets the flag; the next failure of any
    /// kind only clears the flag and shows nothing; the one after that is shown again.
    /// </summary>
    public void OnFailedToConnect(NetworkConnectionError info)
    {
        if (blockNextConnectionFailError) {
            blockNextConnectionFailError = false;
        }
        else {
            if (info == NetworkConnectionError.InvalidPassword) {
                blockNextConnectionFailError = true;
            }

            ThrowError("Could not Connect\n\n(" + info + ")");
        }
    }

    /// <summary>
    /// Disconnected is the normal result of closing a connection, so only the other reasons, such
    /// as a lost connection, open the error window.
    /// </summary>
    public void OnDisconnectedFromServer(NetworkDisconnection info)
    {
        if (info != NetworkDisconnection.Disconnected) {
            ThrowError("Lost Connection to Server\n\n(" + info + ")");
        }
    }

    /// <summary>
    /// The menu is drawn only while this peer is neither client nor server and the game level is
    /// not loaded. Each window call returns the possibly dragged rect, which is stored so the new
    /// position holds on the next draw.
    /// </summary>
    public void OnGUI()
    {
        GUI.skin = thisGUISkin;
        if (Network.peerType == NetworkPeerType.Disconnected &&
            Application.loadedLevelName != gameLevelName) {
            windowRectLeft = GUILayout.Window(0, windowRectLeft, MenuGUI,
                LNG.Get("MENU_MENU"));
            // All right windows share id 1, so at most one of them exists at a time.
            eActiveGuiWindow toSwitch = curGuiWindow;
            if (toSwitch == eActiveGuiWindow.directConnect) {
                windowRectRight = GUILayout.Window(1, windowRectRight,
                    DirectConnectGUI, LNG.Get("MENU_BT_CONNECTTOIP"));
            }
            else if (toSwitch == eActiveGuiWindow.serverBrowser) {
                windowRectRight = GUILayout.Window(1, windowRectRight,
                    ServerBrowserGUI, LNG.Get("MENU_BT_SHOWGAMES"));
            }
            else if (toSwitch == eActiveGuiWindow.startServer) {
                windowRectRight = GUILayout.Window(1, windowRectRight,
                    StartServerGUI, LNG.Get("MENU_BT_STARTGAME"));
            }
            else if (toSwitch == eActiveGuiWindow.options) {
                windowRectRight = GUILayout.Window(1, windowRectRight,
                    OptionsGUI, LNG.Get("MENU_BT_OPTIONS"));
            }
            else if (toSwitch == eActiveGuiWindow.credits) {
                windowRectRight = GUILayout.Window(1, windowRectRight,
                    CreditsGUI, LNG.Get("MENU_BT_CREDITS"));
            }
            else if (toSwitch == eActiveGuiWindow.errorMessage) {
                windowRectSmall = GUILayout.Window(1, windowRectSmall,
                    ErrorGUI, LNG.Get("MENU_ERROR"));
            }
        }
    }

    /// <summary>
    /// LoadIni runs first so Global.instantStart and the other settings read below come from the
    /// ini; LNG.Init follows it, and OptionsGUI calls it again after changing Global.language.
    /// </summary>
    public void Start()
    {
        // RPCs sent through this view go into group 1, which Update clears before buffering a new
        // LoadGame.
        this.networkView.group = 1;
        iniManager.LoadIni();
        instantStartFlag = Global.instantStart;
        LNG.Init();
        // Keeps the game and its networking updating when the window loses focus.
        Application.runInBackground = true;
        MasterServer.ipAddress = Global.masterServerIp;
        MasterServer.port = Global.masterServerPort;
        version.text = Global.version + @" (build " + Global.build + ") " +
            Global.buildDate;
        if (Network.HavePublicAddress()) {
            Debug.Log("This machine has a public IP address ");
        }
        else {
            Debug.Log(
                @"This machine has a private IP address - startup usenat val = " +
                    Network.useNat);
        }
    }

    /// <summary>
    /// Nothing here runs while the level named "1_Stadium" is loaded.
    /// </summary>
    public void Update()
    {
        if (Application.loadedLevelName == "1_Stadium") {
            return;
        }

        if (Screen.showCursor == false) {
            Screen.showCursor = true;
        }

        // TestConnection is polled once per frame until it sets doneTesting.
        if (doneTesting == false && curGuiWindow != eActiveGuiWindow.undefined) {
            TestConnection();
        }

        // Clearing the buffered RPCs of groups 0 and 1 first leaves only the newest LoadGame
        // buffered; AllBuffered runs it on this host too and replays it to clients that connect
        // later.
        if (Network.isServer) {
            Network.RemoveRPCsInGroup(0);
            Network.RemoveRPCsInGroup(1);
            this.networkView.RPC("LoadGame", RPCMode.AllBuffered, new object[]{gameLevelName});
        }

        // A restart request becomes instantStartFlag, which MenuGUI and StartServerGUI treat like
        // a pressed start button.
        if (Global.restartServerFlag) {
            Global.restartServerFlag = false;
            instantStartFlag = true;
        }
    }

    /// <summary>
    /// Replaces whatever right window is shown; the error stays until another menu button is
    /// pressed.
    /// </summary>
    public void ThrowError(string msg)
    {
        errorMessage = msg;
        curGuiWindow = eActiveGuiWindow.errorMessage;
    }

    public void MenuGUI(int id)
    {
        if (GUILayout.Button(LNG.Get("MENU_BT_SHOWGAMES"))) {
            curGuiWindow = eActiveGuiWindow.serverBrowser;
        }

        GUILayout.Space(menuButtonSpace);
        if (GUILayout.Button(LNG.Get("MENU_BT_CONNECTTOIP"))) {
            curGuiWindow = eActiveGuiWindow.directConnect;
        }

        GUILayout.Space(menuButtonSpace);
        // While instantStartFlag is true this branch runs on every draw and keeps resetting
        // serverName from the player name. The "'s" suffix is added only below maxStringLen: with
        // a limit of 20, "abc" becomes "abc's".
        if (GUILayout.Button(LNG.Get("MENU_BT_STARTGAME")) ||
            instantStartFlag == true) {
            serverName = Global.playerName;
            if (serverName.Length < Global.maxStringLen) {
                serverName = serverName + "\'s";
            }

            curGuiWindow = eActiveGuiWindow.startServer;
        }

        GUILayout.Space(menuButtonSpace);
        if (GUILayout.Button(LNG.Get("MENU_BT_OPTIONS"))) {
            curGuiWindow = eActiveGuiWindow.options;
        }

        GUILayout.Space(menuButtonSpace);
        if (GUILayout.Button(LNG.Get("MENU_BT_CREDITS"))) {
            curGuiWindow = eActiveGuiWindow.credits;
        }

        GUILayout.Space(menuButtonSpace);
        if (GUILayout.Button(LNG.Get("MENU_BT_QUIT"))) {
            // Settings are saved before quitting so changes made in the options window persist.
            iniManager.SaveIni();
            Application.Quit();
        }
    }

    public void ErrorGUI(int id)
    {
        GUILayout.Label(errorMessage);
        // The drag area is larger than the window, so it can be dragged from any point.
        GUI.DragWindow(new UnityEngine.Rect(0f, 0f, 1000f, 1000f));
    }

    public void DirectConnectGUI(int id)
    {
        GUILayout.BeginHorizontal();
        {
            GUILayout.Label(LNG.Get("MENU_HOSTIP"));
            // TextField caps input at 16 characters here and 5 for the port below, enough for a
            // dotted IPv4 address and a port up to 65535.
            hostIP = GUILayout.TextField(hostIP, 16, new GUILayoutOption[] {GUILayout.Width(rightColumnWidth)});
        }
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        {
            GUILayout.Label(LNG.Get("MENU_HOSTIP"));
            hostPort = GUILayout.TextField(hostPort, 5, new GUILayoutOption[] {GUILayout.Width(rightColumnWidth)});
        }
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        {
            GUILayout.Label(LNG.Get("MENU_PW"));
            joinPassword = GUILayout.TextField(joinPassword, Global.maxStringLen, new GUILayoutOption[] {GUILayout.Width(rightColumnWidth)});
        }
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        {
            GUILayout.Label(LNG.Get("MENU_LANFLAG"));
            isLanGame = GUILayout.Toggle(isLanGame, string.Empty, new GUILayoutOption[] {GUILayout.Width(rightColumnWidth)});
        }
        GUILayout.EndHorizontal();
        GUILayout.Space(menuButtonSpace);
        GUILayout.BeginHorizontal();
        {
            GUILayout.FlexibleSpace();
            if (GUILayout.Button(LNG.Get("MENU_CONNECT"), new GUILayoutOption[] {GUILayout.Width(buttonWidth)})) {
                // The LAN toggle picks the connection type: checked means a direct connection,
                // unchecked means NAT punch-through.
                Network.useNat = isLanGame ? false : true;
                if (Network.useNat) {
                    print("Using Nat punchthrough to connect");
                }
                else {
                    print("Connecting directly to host");
                }

                // The password is lowercased, as is the server's incomingPassword in
                // StartServerGUI, so the comparison ignores case. Convert.ToInt32 throws a
                // FormatException when hostPort is empty or not a number, and Network.Connect is
                // then not reached.
                if (joinPassword.Length > 0) {
                    Network.Connect(hostIP, Convert.ToInt32(hostPort), joinPassword.ToLower());
                }
                else {
                    Network.Connect(hostIP, Convert.ToInt32(hostPort));
                }
            }
        }
        GUILayout.EndHorizontal();
    }

    public void ServerBrowserGUI(int id)
    {
        GUILayout.BeginHorizontal();
        {
            // Requests a fresh list either on the button or when hostListRefreshTimeout seconds
            // have passed since the last request.
            if (GUILayout.Button(LNG.Get("MENU_REFRESHSERVERS"), new GUILayoutOption[] {
                        GUILayout.Width(buttonWidth)}) ||
                (Time.realtimeSinceStartup > lastHostListRequest +
                    hostListRefreshTimeout)) {
                MasterServer.RequestHostList(gameName);
                lastHostListRequest = Time.realtimeSinceStartup;
            }

            GUILayout.FlexibleSpace();
        }
        GUILayout.EndHorizontal();
        GUILayout.Space(5);
        int numHosts = 0;
        scrollPosition = GUILayout.BeginScrollView(scrollPosition, new GUILayoutOption[] {
                GUILayout.Width(436),
                GUILayout.Height(186)});
        // PollHostList returns whatever list the master server last sent, so results appear on a
        // later draw after a request.
        UnityEngine.HostData[] hosts = MasterServer.PollHostList();
        foreach (UnityEngine.HostData host in hosts) {
            GUILayout.BeginHorizontal();
            // When TestConnection has found no NAT punch-through, hosts that need NAT are skipped;
            // their row is still opened and closed, but it stays empty.
            if (!filterNATHosts || !host.useNat) {
                ++numHosts;
                // Example: a password-protected host "Match" with 3 of 8 players is listed as
                // "*Match 3 / 8".
                string name = host.gameName + " " + host.connectedPlayers +
                    " / " + host.playerLimit;
                if (host.passwordProtected) {
                    name = "*" + name;
                }

                GUILayout.Label(name, new GUILayoutOption[]{});
                GUILayout.Space(5);
                GUILayout.FlexibleSpace();
                if (GUILayout.Button(LNG.Get("MENU_CONNECT"),
                        new GUILayoutOption[]{})) {
                    Network.useNat = host.useNat;
                    if (Network.useNat) {
                        print("Using Nat punchthrough to connect");
                    }
                    else {
                        print("Connecting directly to host");
                    }

                    // A protected host is joined with the password typed in the field below the
                    // list, lowercased to match the server side.
                    if (host.passwordProtected) {
                        Network.Connect(host.ip, host.port,
                            joinPassword.ToLower());
                    }
                    else {
                        Network.Connect(host.ip, host.port);
                    }
                }
            }

            GUILayout.EndHorizontal();
        }

        // numHosts counts only listed hosts, so a list holding only filtered NAT hosts also shows
        // this message.
        if (numHosts == 0) {
            GUILayout.Label(LNG.Get("MENU_NOSERVERSFOUND"),
                new GUILayoutOption[]{});
        }

        GUILayout.EndScrollView();
        GUILayout.Space(5);
        GUILayout.BeginHorizontal();
        {
            GUILayout.Label(LNG.Get("MENU_PW"), new GUILayoutOption[]{});
            joinPassword = GUILayout.TextField(joinPassword, Global.maxStringLen, new GUILayoutOption[] {
                    GUILayout.Width(rightColumnWidth)});
        }
        GUILayout.EndHorizontal();
    }

    public void StartServerGUI(int id)
    {
        GUILayout.BeginHorizontal();
        {
            GUILayout.Label(LNG.Get("MENU_SERVERNAME"), new GUILayoutOption[]{});
            serverName = GUILayout.TextField(serverName, Global.maxStringLen, new GUILayoutOption[] {GUILayout.Width(rightColumnWidth)
                });
        }
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        {
            GUILayout.Label(LNG.Get("MENU_PW"), new GUILayoutOption[]{});
            Global.password = GUILayout.TextField(Global.password, Global.maxStringLen, new GUILayoutOption[] {GUILayout.Width(rightColumnWidth)});
        }
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        {
            GUILayout.Label(LNG.Get("MENU_ADMINPW"), new GUILayoutOption[]{});
            Global.adminPassword = GUILayout.TextField(Global.adminPassword, Global.maxStringLen, new GUILayoutOption[] {GUILayout.Width(rightColumnWidth)});
        }
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        {
            // The label shows the value from before this draw's slider input; the float is
            // truncated, so 6.9 shows and stores as 6, and Global.gameDuration becomes 360 on
            // every draw, not only on start.
            int tempgameLength = (int) gameLenSliderValue;
            GUILayout.Label(LNG.Get("MENU_TIMEINMIN"), new GUILayoutOption[]{});
            GUILayout.Label(tempgameLength.ToString(), new GUILayoutOption[] {GUILayout.Width(32)});
            gameLenSliderValue = GUILayout.HorizontalSlider(gameLenSliderValue,
                1f, 15f, new GUILayoutOption[] {GUILayout.Width(rightColumnWidth -
                        38)});
            tempgameLength = (int) gameLenSliderValue;
            Global.gameDuration = tempgameLength * 60;
        }
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        {
            GUILayout.Label(LNG.Get("MENU_DEDICATED"), new GUILayoutOption[]{});
            Global.dedicated = GUILayout.Toggle(Global.dedicated, string.Empty, new GUILayoutOption[] {GUILayout.Width(rightColumnWidth)});
        }
        GUILayout.EndHorizontal();
        GUILayout.Space(menuButtonSpace);
        GUILayout.BeginHorizontal();
        {
            GUILayout.FlexibleSpace();
            if (GUILayout.Button(LNG.Get("MENU_STARTSERVER"), new GUILayoutOption[] {GUILayout.Width(buttonWidth)}) ||
                (instantStartFlag == true)) {
                // With an empty server name nothing starts and instantStartFlag stays set, so the
                // start is retried on every draw.
                if (serverName.Length > 0) {
                    instantStartFlag = false;
                    Debug.Log(@"starting server with usenat = " + serverUseNat +
                        " - at " + Time.time);
                    // A non-dedicated host is itself a player, so it accepts one connection fewer:
                    // with maxPlayers 8 it allows 7.
                    int maxPlayers = Global.maxPlayers;
                    if (Global.dedicated == false) {
                        maxPlayers = maxPlayers - 1;
                    }

                    // InitializeSecurity must come before InitializeServer; useNat comes from the
                    // connection test result.
                    Network.InitializeSecurity();
                    Network.useNat = serverUseNat;
                    Network.incomingPassword = Global.password.ToLower();
                    Network.InitializeServer(maxPlayers, Global.port);
                    MasterServer.dedicatedServer = Global.dedicated;
                    // Registering under gameName lets clients that request the same game type find
                    // this host; Global.version is passed as the host's comment.
                    MasterServer.RegisterHost(gameName, serverName,
                        Global.version);
                }
            }
        }
        GUILayout.EndHorizontal();
    }

    public void OptionsGUI(int id)
    {
        GUILayout.BeginHorizontal();
        {
            GUILayout.Label(LNG.Get("MENU_NICKNAME"), new GUILayoutOption[]{});
            Global.playerName = GUILayout.TextField(Global.playerName, Global.maxStringLen, new GUILayoutOption[] {GUILayout.Width(rightColumnWidth)
                });
        }
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        {
            GUILayout.Label(LNG.Get("MENU_VOLUME"), new GUILayoutOption[]{});
            GUILayout.Label(Global.volume.ToString(), new GUILayoutOption[] {GUILayout.Width(50)});
            // The slider works in floats from 0 to 100 and the result is truncated to a whole
            // number for Global.volume.
            Global.volume = (int) GUILayout.HorizontalSlider(
                Convert.ToSingle(Global.volume), 0f, 100f, new GUILayoutOption[] {GUILayout.Width(
                        rightColumnWidth - 56)});
        }
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        {
            GUILayout.Label(LNG.Get("MENU_LANGUAGE"), new GUILayoutOption[]{});
            if (GUILayout.Button("english", new GUILayoutOption[] {GUILayout.Width(
                        rightColumnWidth)})) {
                // Changing the language and calling LNG.Init again lets the next draw use text for
                // the new language.
                Global.language = "english";
                LNG.Init();
            }
        }
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        {
            GUILayout.Label(string.Empty, new GUILayoutOption[]{});
            if (GUILayout.Button("deutsch", new GUILayoutOption[] {GUILayout.Width(rightColumnWidth)})) {
                Global.language = "deutsch";
                LNG.Init();
            }
        }
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        {
            GUILayout.Label(LNG.Get("MENU_AIMHELP"), new GUILayoutOption[]{});
            Global.aimhelp = GUILayout.Toggle(Global.aimhelp, string.Empty, new GUILayoutOption[] {GUILayout.Width(rightColumnWidth)});
        }
        GUILayout.EndHorizontal();
    }

    public void CreditsGUI(int id)
    {
        GUILayout.Space(28);
        // scrollPosition is shared with ServerBrowserGUI, so switching windows keeps the scroll
        // offset.
        scrollPosition = GUILayout.BeginScrollView(scrollPosition, new GUILayoutOption[] {
                GUILayout.Width(436),
                GUILayout.Height(212)});
        GUILayout.Label(LNG.Get("MENU_CREDITS"), new GUILayoutOption[]{});
        GUILayout.EndScrollView();
    }

    /// <summary>
    /// Maps the result of Network.TestConnection to a message and to the NAT settings used for
    /// hosting and host filtering; Update calls it every frame while doneTesting is false, so an
    /// Undetermined result is simply polled again.
    /// </summary>
    public void TestConnection()
    {
        natCapable = Network.TestConnection();
        ConnectionTesterStatus toSwitch = natCapable;
        if (toSwitch == ConnectionTesterStatus.Error) {
            testMessage = LNG.Get("MENU_CONTEST1");
            doneTesting = true;
        }
        else if (toSwitch == ConnectionTesterStatus.Undetermined) {
            testMessage = LNG.Get("MENU_CONTEST2");
            doneTesting = false;
        }
        else if (toSwitch == ConnectionTesterStatus.PrivateIPNoNATPunchthrough) {
            testMessage = LNG.Get("MENU_CONTEST3");
            filterNATHosts = true;
            serverUseNat = true;
            doneTesting = true;
        }
        else if (toSwitch == ConnectionTesterStatus.PrivateIPHasNATPunchThrough) {
            if (probingPublicIP) {
                testMessage = LNG.Get("MENU_CONTEST4a") +
                    Global.port + LNG.Get("MENU_CONTEST4b");
            }
            else {
                testMessage = LNG.Get("MENU_CONTEST5");
            }

            serverUseNat = true;
            doneTesting = true;
        }
        else if (toSwitch == ConnectionTesterStatus.PublicIPIsConnectable) {
            testMessage = LNG.Get("MENU_CONTEST6");
            serverUseNat = false;
            doneTesting = true;
        }
        else if (toSwitch == ConnectionTesterStatus.PublicIPPortBlocked) {
            testMessage = LNG.Get("MENU_CONTEST7a") + Global.port +
                LNG.Get("MENU_CONTEST7b");
            serverUseNat = false;
            if (!probingPublicIP) {
                Debug.Log("Testing if firewall can be circumnvented");
                natCapable = Network.TestConnectionNAT();
                probingPublicIP = true;
                timer = Time.time + 10;
            }
            else if (Time.time > timer) {
                probingPublicIP = false;
                serverUseNat = true;
                doneTesting = true;
            }
        }
        else if (toSwitch == ConnectionTesterStatus.PublicIPNoServerStarted) {
            testMessage = LNG.Get("MENU_CONTEST8");
        }
        else {
            testMessage = LNG.Get("MENU_CONTEST9") + natCapable;
        }
    }

    /// <summary>
    /// Sent through networkView as an RPC and run by Unity as a coroutine. Group 0 sending and the
    /// message queue are paused during the load, so no network messages reach the new level before
    /// it exists; the level prefix keeps view IDs from the old level from matching the new one.
    /// </summary>
    [RPC]
    public IEnumerator LoadGame(string level)
    {
        Debug.Log(@"Loading level " + level + " with prefix " + levelPrefix);
        Global.ResetValues();
        Network.SetSendingEnabled(0, false);
        Network.isMessageQueueRunning = false;
        Network.SetLevelPrefix(levelPrefix);
        Application.LoadLevel(level);
        // LoadLevel finishes on a later frame, so two frames pass before traffic resumes.
        yield return null;
        yield return null;
        Network.isMessageQueueRunning = true;
        Network.SetSendingEnabled(0, true);
        // Every GameObject gets OnNetworkLoadedLevel; DontRequireReceiver allows objects that do
        // not handle it.
        foreach (UnityEngine.GameObject go in FindObjectsOfType(
                    typeof(UnityEngine.GameObject))) {
            go.SendMessage("OnNetworkLoadedLevel",
                SendMessageOptions.DontRequireReceiver);
        }

        yield return null;
    }

    public void Main()
    {
        // DontDestroyOnLoad keeps this object alive through Application.LoadLevel, so a running
        // LoadGame coroutine can continue after the load.
        UnityEngine.Object.DontDestroyOnLoad(this);
    }

    /// <summary>
    /// Game type shared by RegisterHost and RequestHostList; hosts only see games registered under
    /// the same value.
    /// </summary>
    private string gameName;

    /// <summary>
    /// The level sent by LoadGame; while it is loaded, OnGUI draws no menu.
    /// </summary>
    public string gameLevelName;

    public UnityEngine.GUIText version;

    public UnityEngine.GUISkin thisGUISkin;

    private int levelPrefix;

    private float timeoutHostList;

    private float lastHostListRequest;

    private float hostListRefreshTimeout;

    /// <summary>
    /// Last status from a connection test; TestConnection branches on it.
    /// </summary>
    private ConnectionTesterStatus natCapable;

    private bool filterNATHosts;

    private bool probingPublicIP;

    /// <summary>
    /// Chosen by TestConnection and applied to Network.useNat when the server starts.
    /// </summary>
    private bool serverUseNat;

    private bool doneTesting;

    /// <summary>
    /// Time.time deadline for the NAT probe started on a blocked public port.
    /// </summary>
    private float timer;

    private bool isLanGame;

    private string testMessage;

    private string errorMessage;

    private UnityEngine.Vector2 scrollPosition;

    private bool blockNextConnectionFailError;

    private UnityEngine.Rect windowRectLeft;

    private UnityEngine.Rect windowRectRight;

    private UnityEngine.Rect windowRectSmall;

    private int menuButtonSpace;

    private int rightColumnWidth;

    private int buttonWidth;

    private eActiveGuiWindow curGuiWindow;

    private string serverName;

    /// <summary>
    /// Shared by the direct-connect and server browser password fields, so text typed in one
    /// appears in the other.
    /// </summary>
    private string joinPassword;

    private string hostIP;

    private string hostPort;

    private float gameLenSliderValue;

    /// <summary>
    /// Set from Global.instantStart or a restart request and cleared only once a server actually
    /// starts.
    /// </summary>
    private bool instantStartFlag;
}
