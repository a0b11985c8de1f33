/// <summary>
/// Runs an in-game chat console over Unity's legacy networking. Enter toggles a text field drawn in
/// OnGUI. Submitted text either becomes a chat line sent by RPC to the other peers or, when it
/// starts with a slash, a command handled by ParseChatCommand. Every visible line goes through
/// AddChatEntry, which keeps chatEntries and chatEntryTimeouts as parallel lists and rebuilds one
/// multi-line string, while Update drops expired lines from the front. Admin commands run directly
/// on the server and clients forward them by RPC; the server-side handlers identify the caller from
/// the message sender and check its isAdmin flag in Global.playersArray.
/// </summary>
[System.Serializable]
public class Chat : UnityEngine.MonoBehaviour {
    /// <summary>
    /// Pixel offset of the black shadow copy of the chat text, applied to both x and y in
    /// RebuildChatString.
    /// </summary>
    public int shadowDist;
    /// <summary>
    /// Most lines kept at once; AddChatEntry drops the oldest line when this is exceeded.
    /// </summary>
    public int activeChatLines;
    /// <summary>
    /// Character limit passed to the GUI text field, so typed input cannot grow past 96 characters.
    /// </summary>
    private int maxChatTextLen;
    private string chatText;
    /// <summary>
    /// Chat lines, oldest first, kept index-aligned with chatEntryTimeouts, so both lists are
    /// always added to and removed from together.
    /// </summary>
    private UnityScript.Lang.Array chatEntries;
    /// <summary>
    /// Game time in seconds after which the line at the same index in chatEntries expires.
    /// </summary>
    private UnityScript.Lang.Array chatEntryTimeouts;
    /// <summary>
    /// Input field area, 60 pixels above the screen bottom; RebuildChatString stacks the chat text
    /// boxes directly above it.
    /// </summary>
    private UnityEngine.Rect bottomLeftBox;
    private UnityEngine.Rect shadowChatBox;
    private UnityEngine.Rect activeChatBox;
    private string activeChatString;
    private int lineHeight;
    public Chat() {
        shadowDist = 1;
        activeChatLines = 16;
        maxChatTextLen = 96;
        chatText = string.Empty;
        chatEntries = new UnityScript.Lang.Array();
        chatEntryTimeouts = new UnityScript.Lang.Array();
        // Screen.height is read only here at construction, so the box keeps this position even if
        // the resolution later changes.
        bottomLeftBox = new UnityEngine.Rect(44f, UnityEngine.Screen.height - 60, 712f, 20f);
        shadowChatBox = bottomLeftBox;
        activeChatBox = bottomLeftBox;
        activeChatString = string.Empty;
        lineHeight = 13;
    }
    /// <summary>
    /// The welcome lines take the same path as chat messages, so they also expire after
    /// Global.chatLineTimeout.
    /// </summary>
    public void Start() {
        AddChatEntry(LNG.Get("CONSOLE_WELCOMEMSG1"));
        AddChatEntry(LNG.Get("CONSOLE_WELCOMEMSG2"));
    }
    public void Update() {
        // Enter both submits and toggles. With the field open and non-empty, the text is handled
        // and cleared, and the toggle below then closes the field. On an empty open field Enter
        // just closes it, and with the field closed it opens it.
        if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Return)) {
            if (Global.inGameChatActive && chatText != string.Empty) {
                if (chatText.StartsWith("/")) {
                    // For '/name Bob' spaceIndex is 5, so commandName is Substring(1, 4) = 'name'
                    // and commandValue is Substring(6, 3) = 'Bob'. Without a space, everything
                    // after the slash is the name and the value stays empty.
                    int spaceIndex = chatText.IndexOf(" ", 0, chatText.Length);
                    string commandName = string.Empty;
                    string commandValue = string.Empty;
                    if (spaceIndex == -1) {
                        commandName = chatText.Substring(1, chatText.Length - 1);
                    } else {
                        commandName = chatText.Substring(1, spaceIndex - 1);
                        commandValue = chatText.Substring(spaceIndex + 1, chatText.Length - (spaceIndex + 1));
                    }
                    ParseChatCommand(commandName, commandValue);
                } else {
                    // Plain text is prefixed with the local player's name, shown locally, and sent
                    // by RPC to Others only, so the sender does not get a second copy.
                    chatText = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Global.myPlayer.name, ":  "), chatText);
                    AddChatEntry(chatText);
                    networkView.RPC("AddChatEntry", UnityEngine.RPCMode.Others, chatText);
                }
                chatText = string.Empty;
            }
            Global.inGameChatActive = !Global.inGameChatActive;
        }
        // At most one line is removed per frame, and only the front line's timeout is checked, so
        // lines leave oldest first.
        if (chatEntryTimeouts.length > 0 && UnityEngine.Time.time > System.Convert.ToDouble(chatEntryTimeouts[0])) {
            chatEntries.RemoveAt(0);
            chatEntryTimeouts.RemoveAt(0);
            RebuildChatString();
        }
    }
    public void OnGUI() {
        // The text is drawn twice: first in black at the offset shadow box, then in yellow at the
        // real box, so the yellow copy sits on top.
        UnityEngine.GUIStyle gUIStyle = new UnityEngine.GUIStyle();
        gUIStyle.normal.textColor = new UnityEngine.Color(0f, 0f, 0f);
        UnityEngine.GUI.Label(shadowChatBox, activeChatString, gUIStyle);
        gUIStyle.normal.textColor = new UnityEngine.Color(1f, 1f, 0f);
        UnityEngine.GUI.Label(activeChatBox, activeChatString, gUIStyle);
        if (Global.inGameChatActive) {
            // While chat is open, focus is requested every frame for the control named chatInput,
            // which is the text field below, so keystrokes go into it.
            UnityEngine.GUI.FocusControl("chatInput");
            UnityEngine.GUI.SetNextControlName("chatInput");
            chatText = UnityEngine.GUI.TextField(bottomLeftBox, chatText, maxChatTextLen);
        }
    }
    /// <summary>
    /// Appends a line locally, and is also the RPC target for other peers' messages and server
    /// replies. Its timeout is the current game time plus Global.chatLineTimeout. When the count
    /// passes activeChatLines (on the 17th line with the default of 16), the oldest line and its
    /// timeout are removed together before the display string is rebuilt.
    /// </summary>
    [UnityEngine.RPC]
    public void AddChatEntry(string str) {
        chatEntries.Add(str);
        chatEntryTimeouts.Add(UnityEngine.Time.time + System.Convert.ToDouble(Global.chatLineTimeout));
        if (chatEntries.length > activeChatLines) {
            chatEntries.RemoveAt(0);
            chatEntryTimeouts.RemoveAt(0);
        }
        RebuildChatString();
    }
    /// <summary>
    /// Sizes the text box at one line height per entry plus one spare line, with its bottom at the
    /// input field's top. With 3 entries and a lineHeight of 13, the box is 52 pixels tall and
    /// starts 52 pixels above bottomLeftBox.y. The shadow box copies it, shifted shadowDist right
    /// and down, and the string is each entry followed by a newline.
    /// </summary>
    public void RebuildChatString() {
        int i = 0;
        activeChatString = string.Empty;
        activeChatBox.height = (float)((chatEntries.length + 1) * lineHeight);
        activeChatBox.y = bottomLeftBox.y - activeChatBox.height;
        shadowChatBox = activeChatBox;
        shadowChatBox.y = shadowChatBox.y + shadowDist;
        shadowChatBox.x = shadowChatBox.x + shadowDist;
        for (i = 0; i < chatEntries.length; i++) {
            activeChatString = Boo.Lang.Runtime.RuntimeServices.op_Addition(activeChatString, Boo.Lang.Runtime.RuntimeServices.op_Addition(chatEntries[i], "\n"));
        }
    }
    /// <summary>
    /// Every matched case returns, so only an unrecognized command name reaches the message after
    /// the switch; names are matched case-sensitively.
    /// </summary>
    public void ParseChatCommand(string commandName, string commandValue) {
        switch (commandName) {
            case "adminpw":
                // Only clients send the password; on the server this command does nothing.
                if (!UnityEngine.Network.isServer && commandValue.Length > 0) {
                    networkView.RPC("AdminLogin", UnityEngine.RPCMode.Server, commandValue, Global.myPlayer.netPlayer);
                }
                return;
            case "name":
                if (commandValue.Length > 0) {
                    // Names longer than Global.maxStringLen are cut to that length before the
                    // duplicate check.
                    if (commandValue.Length > Global.maxStringLen) {
                        commandValue = commandValue.Remove(Global.maxStringLen);
                    }
                    bool isNameFree = true;
                    cPlayer cPlayer = null;
                    // Any entry in Global.playersArray whose name equals the new name exactly
                    // blocks the change.
                    for (int i = 0; i < Global.playersArray.length; i++) {
                        cPlayer = (cPlayer)Global.playersArray[i];
                        if (cPlayer.name == commandValue) {
                            isNameFree = false;
                            AddChatEntry(LNG.Get("CONSOLE_NOTNAME"));
                            break;
                        }
                    }
                    if (isNameFree) {
                        Global.myPlayer.name = commandValue;
                        Global.changeNameFlag = true;
                        AddChatEntry(Boo.Lang.Runtime.RuntimeServices.op_Addition(LNG.Get("CONSOLE_NAME1"), commandValue));
                    }
                } else {
                    AddChatEntry(Boo.Lang.Runtime.RuntimeServices.op_Addition(LNG.Get("CONSOLE_NAME2"), Global.myPlayer.name));
                }
                return;
            case "kick":
                if (commandValue.Length > 0) {
                    // The server closes the connection itself; a client asks the server, where the
                    // RPC overload of KickPlayer checks admin rights first.
                    if (UnityEngine.Network.isServer) {
                        KickPlayer(commandValue);
                    } else {
                        networkView.RPC("KickPlayer", UnityEngine.RPCMode.Server, commandValue, Global.myPlayer.netPlayer);
                    }
                }
                return;
            case "restart":
                // On the server a restart is only requested by setting a flag; a client's request
                // goes through the admin check in the Restart RPC.
                if (UnityEngine.Network.isServer) {
                    Global.restartFlag = true;
                    return;
                } else {
                    networkView.RPC("Restart", UnityEngine.RPCMode.Server, Global.myPlayer.netPlayer);
                    return;
                }
            case "restartServer":
                if (UnityEngine.Network.isServer) {
                    Global.restartServerFlag = true;
                    return;
                } else {
                    networkView.RPC("RestartServer", UnityEngine.RPCMode.Server, Global.myPlayer.netPlayer);
                    return;
                }
            case "setpw":
                if (commandValue.Length > 0) {
                    if (UnityEngine.Network.isServer) {
                        // The join password is stored lowercased; a client sends the raw text and
                        // SetPW lowercases it on the server.
                        UnityEngine.Network.incomingPassword = commandValue.ToLower();
                    } else {
                        networkView.RPC("SetPW", UnityEngine.RPCMode.Server, Global.myPlayer.netPlayer, commandValue);
                    }
                }
                return;
            case "setadminpw":
                if (commandValue.Length > 0) {
                    if (UnityEngine.Network.isServer) {
                        Global.adminPassword = commandValue.ToLower();
                    } else {
                        networkView.RPC("SetAdminPW", UnityEngine.RPCMode.Server, Global.myPlayer.netPlayer, commandValue);
                    }
                }
                return;
            case "volume":
                if (commandValue.Length > 0) {
                    // The reply shows Global.volume, not the parsed number.
                    int volume = UnityScript.Lang.UnityBuiltins.parseInt(commandValue);
                    SoundManager.SetGlobalVolume(volume);
                    AddChatEntry(Boo.Lang.Runtime.RuntimeServices.op_Addition(LNG.Get("CONSOLE_VOLUME1"), Global.volume));
                } else {
                    AddChatEntry(Boo.Lang.Runtime.RuntimeServices.op_Addition(LNG.Get("CONSOLE_VOLUME2"), Global.volume));
                }
                return;
            case "inpol":
                AddChatEntry(Boo.Lang.Runtime.RuntimeServices.op_Addition(LNG.Get("CONSOLE_EXPOL2"), Global.interpolation));
                return;
            case "tuneInpol":
                if (commandValue.Length > 0) {
                    int tuneInpol = UnityScript.Lang.UnityBuiltins.parseInt(commandValue);
                    // Clamped to 0–20, so '/tuneInpol 35' stores 20 and '/tuneInpol -3' stores 0.
                    Global.tuneInpol = UnityEngine.Mathf.Clamp(tuneInpol, 0, 20);
                    AddChatEntry(Boo.Lang.Runtime.RuntimeServices.op_Addition(LNG.Get("CONSOLE_TUNEINPOL1"), Global.tuneInpol));
                } else {
                    AddChatEntry(Boo.Lang.Runtime.RuntimeServices.op_Addition(LNG.Get("CONSOLE_TUNEINPOL2"), Global.tuneInpol));
                }
                return;
            case "help":
                AddChatEntry(LNG.Get("CONSOLE_HELP_NAME"));
                AddChatEntry(LNG.Get("CONSOLE_HELP_VOLUME"));
                AddChatEntry(LNG.Get("CONSOLE_HELP_TUNEINPOL"));
                AddChatEntry(LNG.Get("CONSOLE_HELP_ADMINPW"));
                AddChatEntry(LNG.Get("CONSOLE_HELP_KICK"));
                AddChatEntry(LNG.Get("CONSOLE_HELP_SETADMINPW"));
                AddChatEntry(LNG.Get("CONSOLE_HELP_SETPW"));
                AddChatEntry(LNG.Get("CONSOLE_HELP_RESTART"));
                AddChatEntry(LNG.Get("CONSOLE_HELP_RESTARTSERVER"));
                return;
        }
        AddChatEntry(Boo.Lang.Runtime.RuntimeServices.op_Addition(LNG.Get("CONSOLE_UNKNOWNCOMMAND"), commandName));
    }
    /// <summary>
    /// Runs on the server. The passed NetworkPlayer is replaced by info.sender, so the player
    /// marked as admin is the one that sent the message. Both passwords are lowercased before
    /// comparing, and the reply goes by RPC to that sender only.
    /// </summary>
    [UnityEngine.RPC]
    public void AdminLogin(string pw, UnityEngine.NetworkPlayer wannabeAdmin, UnityEngine.NetworkMessageInfo info) {
        wannabeAdmin = info.sender;
        string str = null;
        if (pw.ToLower() == Global.adminPassword.ToLower()) {
            cPlayer cPlayer = null;
            for (int i = 0; i < Global.playersArray.length; i++) {
                cPlayer = (cPlayer)Global.playersArray[i];
                // Only the first player entry with this NetworkPlayer is marked.
                if (cPlayer.netPlayer == wannabeAdmin) {
                    cPlayer.isAdmin = true;
                    break;
                }
            }
            str = LNG.Get("CONSOLE_YOUAREADMIN");
        } else {
            str = LNG.Get("CONSOLE_WRONGADMINPW");
        }
        networkView.RPC("AddChatEntry", wannabeAdmin, str);
    }
    /// <summary>
    /// Like the other admin RPCs below, this uses info.sender rather than the passed player, and a
    /// non-admin only gets a notice back.
    /// </summary>
    [UnityEngine.RPC]
    public void Restart(UnityEngine.NetworkPlayer wannabeAdmin, UnityEngine.NetworkMessageInfo info) {
        wannabeAdmin = info.sender;
        if (IsAdmin(wannabeAdmin)) {
            Global.restartFlag = true;
        } else {
            networkView.RPC("AddChatEntry", wannabeAdmin, LNG.Get("CONSOLE_NOTADMIN"));
        }
    }
    [UnityEngine.RPC]
    public void RestartServer(UnityEngine.NetworkPlayer wannabeAdmin, UnityEngine.NetworkMessageInfo info) {
        wannabeAdmin = info.sender;
        if (IsAdmin(wannabeAdmin)) {
            Global.restartServerFlag = true;
        } else {
            networkView.RPC("AddChatEntry", wannabeAdmin, LNG.Get("CONSOLE_NOTADMIN"));
        }
    }
    [UnityEngine.RPC]
    public void SetPW(UnityEngine.NetworkPlayer wannabeAdmin, string newPW, UnityEngine.NetworkMessageInfo info) {
        wannabeAdmin = info.sender;
        if (IsAdmin(wannabeAdmin)) {
            UnityEngine.Network.incomingPassword = newPW.ToLower();
        } else {
            networkView.RPC("AddChatEntry", wannabeAdmin, LNG.Get("CONSOLE_NOTADMIN"));
        }
    }
    /// <summary>
    /// The new admin password is stored lowercased, which matches the lowercased comparison in
    /// AdminLogin.
    /// </summary>
    [UnityEngine.RPC]
    public void SetAdminPW(UnityEngine.NetworkPlayer wannabeAdmin, string newPW, UnityEngine.NetworkMessageInfo info) {
        wannabeAdmin = info.sender;
        if (IsAdmin(wannabeAdmin)) {
            Global.adminPassword = newPW.ToLower();
        } else {
            networkView.RPC("AddChatEntry", wannabeAdmin, LNG.Get("CONSOLE_NOTADMIN"));
        }
    }
    /// <summary>
    /// Server entry point for a client's /kick; after the admin check it calls the single-argument
    /// overload.
    /// </summary>
    [UnityEngine.RPC]
    public void KickPlayer(string name, UnityEngine.NetworkPlayer wannabeAdmin, UnityEngine.NetworkMessageInfo info) {
        wannabeAdmin = info.sender;
        if (IsAdmin(wannabeAdmin)) {
            KickPlayer(name);
        } else {
            networkView.RPC("AddChatEntry", wannabeAdmin, LNG.Get("CONSOLE_NOTADMIN"));
        }
    }
    /// <summary>
    /// The loop does not stop at the first match, so every player with this name is disconnected;
    /// passing true sends each one a disconnection notice.
    /// </summary>
    public void KickPlayer(string name) {
        cPlayer cPlayer = null;
        for (int i = 0; i < Global.playersArray.length; i++) {
            cPlayer = (cPlayer)Global.playersArray[i];
            if (cPlayer.name == name) {
                UnityEngine.Network.CloseConnection(cPlayer.netPlayer, true);
            }
        }
    }
    /// <summary>
    /// Returns false when the sender has no entry in Global.playersArray, because result keeps its
    /// default value.
    /// </summary>
    public bool IsAdmin(UnityEngine.NetworkPlayer wannabeAdmin) {
        cPlayer cPlayer = null;
        bool result = default(bool);
        for (int i = 0; i < Global.playersArray.length; i++) {
            cPlayer = (cPlayer)Global.playersArray[i];
            if (cPlayer.netPlayer == wannabeAdmin) {
                result = cPlayer.isAdmin;
                break;
            }
        }
        return result;
    }
    public void Main() {
    }
}
