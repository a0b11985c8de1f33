/*
 * Keeps one static table of interface text keyed by identifier strings, shared by every caller.
 * Init empties the table and refills it for the language named by Global.language. Get then
 * returns the text for a key, or a visible marker string when the key is absent.
 * CreateLanguageHashtables holds all the text, with one branch for German and a default branch for
 * English.
 */
using System;
using System.Collections;

[System.Serializable]
public class LNG : UnityEngine.MonoBehaviour {
	
/// <summary>
/// Static, so one table serves every LNG instance and every caller. It is filled only through
/// CreateLanguageHashtables.
/// </summary>
static private Hashtable LanguageText = new Hashtable();

static public void Init() {
// The clear must come first, because Hashtable.Add throws ArgumentException on a key already
// present. Refilling without it would fail at the first entry.
LanguageText.Clear();
CreateLanguageHashtables(Global.language);
}

/// <summary>
/// Looks up the key and coerces the entry to a string. When the result is null the marker is
/// returned instead, so Get("MENU_FOO") returns "!!Key = MENU_FOO not found!!" when that key is
/// absent.
/// </summary>
static public String Get(String sKey) {
String sResult = null;
// The message is logged on every call while the table is empty, and the lookup still runs and
// yields the marker.
if (LanguageText.Count == 0) {
UnityEngine.Debug.Log("No entries in hash table!");
}
try {
sResult = ((String)(Boo.Lang.Runtime.RuntimeServices.Coerce(LanguageText[sKey], typeof(String))));
if ((sResult == null)) {
sResult = "!!Key = " + sKey + " not found!!";
}
return sResult;
}
catch (Exception) {
// Any exception from the lookup, such as the ArgumentNullException that Hashtable throws for a
// null key, gives the same marker as a missing key.
return "!!Key = " + sKey + " not found!!";
}
}

/// <summary>
/// Adds every text for one language with Add, so it must run on an empty table, which Init
/// provides. The match is exact and case-sensitive: only "deutsch" selects German, and any other
/// value, including null, falls through to English.
/// </summary>
static public void CreateLanguageHashtables(String sLanguage) {
switch (sLanguage) {
// Both branches add the same keys in the same order. A key added to only one language makes Get
// return the not-found marker while the other language is active.
case "deutsch":
LanguageText.Add("MENU_LANGUAGE", "Sprache:");
LanguageText.Add("MENU_TESTCON", "Teste Verbindung");
LanguageText.Add("MENU_TESTCON2", "Wiederhole Test...");
// Multi-line text built by concatenation, with a blank line separating each heading from the names
// listed under it.
LanguageText.Add("MENU_CREDITS", "Spiel von:\n\n" + "  Daniel \"Rook\" Fenwick\n\n" + "2d-Art & Musik:\n\n" + "  Martin \"pixl\" Ostrander\n\n" + "Besonderer Dank an:\n\n" + "  Lukas \"Captain Harbor\" Varga\n" + "  Arena.example Community\n" + "  Delta & lanhub.example\n" + "  NetCrew\n" + "  sample-site.example\n" + "  Jonas Wendling\n" + "  Felix \"Nergal\" Brandt\n" + "  Simon \"Ember\" Kovac\n" + "  Rainer Holloway\n");
LanguageText.Add("MENU_CONTEST1", "Problem determining NAT capabilities");
LanguageText.Add("MENU_CONTEST2", "Undetermined NAT capabilities");
LanguageText.Add("MENU_CONTEST3", "Cannot do NAT punchthrough, filtering NAT enabled hosts for client connections, local (LAN) games only.");
// The a and b parts form one sentence only when joined. The a text ends with an open parenthesis
// and a space, and the b text starts with a space and closes it, leaving room for a port value
// between them. The 7a and 7b pair below follows the same layout.
LanguageText.Add("MENU_CONTEST4a", "Non-connectable public IP address (port ");
LanguageText.Add("MENU_CONTEST4b", " blocked), NAT punchthrough can circumvent the firewall.");
LanguageText.Add("MENU_CONTEST5", "NAT punchthrough capable. Enabling NAT punchthrough functionality.");
LanguageText.Add("MENU_CONTEST6", "Directly connectable public IP address.");
LanguageText.Add("MENU_CONTEST7a", "Non-connectable public IP address (port ");
LanguageText.Add("MENU_CONTEST7b", " blocked), running a server is impossible.");
LanguageText.Add("MENU_CONTEST8", "Public IP address but server not initialized, it must be started to check server accessibility. Restart connection test when ready.");
// Ends with a space so a value can be appended directly after it.
LanguageText.Add("MENU_CONTEST9", "Error in test routine, got ");
LanguageText.Add("MENU_VOLUME", "Lautstaerke:");
LanguageText.Add("MENU_NICKNAME", "Spitzname:");
LanguageText.Add("MENU_STARTSERVER", "Starte Server");
LanguageText.Add("MENU_DEDICATED", "Dediziert:");
LanguageText.Add("MENU_TIMEINMIN", "Zeit in Min.:");
LanguageText.Add("MENU_ADMINPW", "Admin-Passw.:");
LanguageText.Add("MENU_PW", "Passwort:");
LanguageText.Add("MENU_SERVERNAME", "Servername:");
LanguageText.Add("MENU_INETIP", "Internet IP:");
LanguageText.Add("MENU_LANIP", "LAN IP: ");
// Contains an embedded line break and escaped double quotes around a button label.
LanguageText.Add("MENU_NOSERVERSFOUND", "Keine Server gefunden. \n(Du musst zum Internet verbunden sein um Server zu finden. Benutze \"Verbinde mit IP\" fuer LAN Spiele.");
LanguageText.Add("MENU_REFRESHSERVERS", "Liste neu laden");
LanguageText.Add("MENU_CONNECT", "Verbinde");
LanguageText.Add("MENU_LANFLAG", "Ist LAN Spiel:");
LanguageText.Add("MENU_HOSTIP", "Host-IP:");
LanguageText.Add("MENU_AIMHELP", "Zielhilfe:");
LanguageText.Add("MENU_BT_QUIT", "Beenden");
LanguageText.Add("MENU_BT_CREDITS", "Mitwirkende");
LanguageText.Add("MENU_BT_OPTIONS", "Optionen");
LanguageText.Add("MENU_BT_STARTGAME", "Starte Spiel");
LanguageText.Add("MENU_BT_CONNECTTOIP", "Verbinde mit IP");
LanguageText.Add("MENU_BT_SHOWGAMES", "Serverliste");
LanguageText.Add("MENU_ERROR", "Fehler!");
LanguageText.Add("MENU_MENU", "Menue");
LanguageText.Add("GAME_STATS", "Statistiken");
LanguageText.Add("GAME_HELP", "Hilfe");
// Help text built from two parenthesized concatenation groups. Each control name is followed by a
// line break and its indented action.
LanguageText.Add("GAME_HELP_CONTENT", ("WASD:\n" + "   Laufen\nShift:\n" + "   Sprinten\nSpace:\n" + "   Huepfen\nMaus:\n" + "   Schussrichtung\nMaus links:\n" + "   Schiessen\nMaus rechts:\n" + "   Flanken") + ("\nTAB:\n" + "   Statistiken\nEnter:\n" + "   Chat\nF1:\n" + "   Hilfe\nF12:\n" + "   Schnappschuss\nN:\n" + "   Namen ein-/ausblenden"));
LanguageText.Add("GAME_GAMEOVER", "SPIEL VORBEI");
LanguageText.Add("GAME_RESTART", "Neustart");
LanguageText.Add("GAME_DISCONNECT", "Spiel verlassen");
LanguageText.Add("GAME_GREEN", "Gruen");
LanguageText.Add("GAME_YELLOW", "Gelb");
LanguageText.Add("GAME_SPECTATORS", "Zuschauer:");
LanguageText.Add("GAME_PING", "Ping:");
LanguageText.Add("GAME_GOALS", "Tore:");
LanguageText.Add("GAME_POSSESSION", "Ballbesitz:");
LanguageText.Add("GAME_POSITION", "Ballposition:");
// Console help lines start with '#' and quote the command in single quotes. The escaped \' is the
// same as a plain apostrophe in a C# string.
LanguageText.Add("CONSOLE_HELP_NAME", "# \'/name Blobinho\'  setzt den Namen des Spielers");
LanguageText.Add("CONSOLE_HELP_VOLUME", "# \'/volume 100\'  setzt Lautstaerke auf einen Wert zwischen 0 und 100");
LanguageText.Add("CONSOLE_HELP_TUNEINPOL", "# \'/tuneInpol 0\'  verringert Interpolation von Ball und Spieler");
LanguageText.Add("CONSOLE_HELP_ADMINPW", "# \'/adminpw passwort\'  als Admin auf Server anmelden");
LanguageText.Add("CONSOLE_HELP_KICK", "# \'/kick Blobinho\'  kickt Spieler von Server (nur Admins)");
LanguageText.Add("CONSOLE_HELP_SETADMINPW", "# \'/setadminpw neuesPasswort\'  Admin-Passwort des Servers setzen (nur Admins)");
LanguageText.Add("CONSOLE_HELP_SETPW", "# \'/setpw neuesPasswort\'  Passwort des Servers setzen (nur Admins)");
LanguageText.Add("CONSOLE_HELP_RESTART", "# \'/restart\'  startet ein neues Spiel (nur Admins)");
LanguageText.Add("CONSOLE_HELP_RESTARTSERVER", "# \'/restartServer\'  startet den Server neu (nur Admins)");
LanguageText.Add("CONSOLE_UNKNOWNCOMMAND", "# unbekanntes Kommando - ");
// The keys ending in 1 and 2 both end with a space, so the current value is appended directly
// after them.
LanguageText.Add("CONSOLE_VOLUME1", "# volume ist jetzt ");
LanguageText.Add("CONSOLE_VOLUME2", "# volume ist ");
LanguageText.Add("CONSOLE_EXPOL1", "# interpolation ist jetzt ");
LanguageText.Add("CONSOLE_EXPOL2", "# interpolation ist ");
LanguageText.Add("CONSOLE_TUNEINPOL1", "# tuneInpol ist jetzt ");
LanguageText.Add("CONSOLE_TUNEINPOL2", "# tuneInpol ist ");
LanguageText.Add("CONSOLE_NAME1", "# Name ist jetzt ");
LanguageText.Add("CONSOLE_NAME2", "# dein Name ist ");
LanguageText.Add("CONSOLE_YOUAREADMIN", "# Du bist jetzt Admin. Gib \'/help\' ein um die Adminkommandos aufzulisten.");
LanguageText.Add("CONSOLE_WRONGADMINPW", "# Falsches Admin Passwort.");
LanguageText.Add("CONSOLE_NOTADMIN", "# Du bist kein Admin. Melde dich mit \'/adminpw password\' als Admin an.");
LanguageText.Add("CONSOLE_NOTNAME", "# Es gibt schon einen Spieler mit diesem Namen.");
LanguageText.Add("CONSOLE_WELCOMEMSG1", "# Druecke \'F1\' um Hilfe zur Steuerung zu bekommen.");
LanguageText.Add("CONSOLE_WELCOMEMSG2", "# Gib /help in die Chatzeile ein, um eine Uebersicht ueber alle Befehle zu bekommen.");
break;
// English text, used for every language value other than "deutsch".
default:
LanguageText.Add("MENU_LANGUAGE", "Language:");
LanguageText.Add("MENU_TESTCON", "Test Connection");
LanguageText.Add("MENU_TESTCON2", "Redoing connection test...");
// Same credits layout as the German entry, with English headings.
LanguageText.Add("MENU_CREDITS", "Game By:\n\n" + "  Daniel \"Rook\" Fenwick\n\n" + "2d-Art & Music:\n\n" + "  Martin \"pixl\" Ostrander\n\n" + "Special Thanks to:\n\n" + "  Lukas \"Captain Harbor\" Varga\n" + "  Arena.example Community\n" + "  Delta & lanhub.example\n" + "  NetCrew\n" + "  sample-site.example\n" + "  Jonas Wendling\n" + "  Felix \"Nergal\" Brandt\n" + "  Simon \"Ember\" Kovac\n" + "  Rainer Holloway\n");
LanguageText.Add("MENU_CONTEST1", "Problem determining NAT capabilities");
LanguageText.Add("MENU_CONTEST2", "Undetermined NAT capabilities");
LanguageText.Add("MENU_CONTEST3", "Cannot do NAT punchthrough, filtering NAT enabled hosts for client connections, local (LAN) games only.");
LanguageText.Add("MENU_CONTEST4a", "Non-connectable public IP address (port ");
LanguageText.Add("MENU_CONTEST4b", " blocked), NAT punchthrough can circumvent the firewall.");
LanguageText.Add("MENU_CONTEST5", "NAT punchthrough capable. Enabling NAT punchthrough functionality.");
LanguageText.Add("MENU_CONTEST6", "Directly connectable public IP address.");
LanguageText.Add("MENU_CONTEST7a", "Non-connectable public IP address (port ");
LanguageText.Add("MENU_CONTEST7b", " blocked), running a server is impossible.");
LanguageText.Add("MENU_CONTEST8", "Public IP address but server not initialized, it must be started to check server accessibility. Restart connection test when ready.");
LanguageText.Add("MENU_CONTEST9", "Error in test routine, got ");
LanguageText.Add("MENU_VOLUME", "Volume:");
LanguageText.Add("MENU_NICKNAME", "Nickname:");
LanguageText.Add("MENU_STARTSERVER", "Start Server");
LanguageText.Add("MENU_DEDICATED", "Dedicated:");
LanguageText.Add("MENU_TIMEINMIN", "Time in min.:");
LanguageText.Add("MENU_ADMINPW", "Admin-Passw.:");
LanguageText.Add("MENU_PW", "Password:");
LanguageText.Add("MENU_SERVERNAME", "Servername:");
LanguageText.Add("MENU_INETIP", "Internet IP:");
LanguageText.Add("MENU_LANIP", "LAN IP: ");
LanguageText.Add("MENU_NOSERVERSFOUND", "No Servers found. \n(You need internet access to get the server list. Use \"connect to IP\" for LAN games.");
LanguageText.Add("MENU_REFRESHSERVERS", "Refresh Servers");
LanguageText.Add("MENU_CONNECT", "Connect");
LanguageText.Add("MENU_LANFLAG", "Is LAN game:");
LanguageText.Add("MENU_HOSTIP", "Host-IP:");
LanguageText.Add("MENU_AIMHELP", "Aim assistance:");
LanguageText.Add("MENU_BT_QUIT", "Quit");
LanguageText.Add("MENU_BT_CREDITS", "Credits");
LanguageText.Add("MENU_BT_OPTIONS", "Options");
LanguageText.Add("MENU_BT_STARTGAME", "Start Game");
LanguageText.Add("MENU_BT_CONNECTTOIP", "Connect to IP");
LanguageText.Add("MENU_BT_SHOWGAMES", "Serverlist");
LanguageText.Add("MENU_ERROR", "Error!");
LanguageText.Add("MENU_MENU", "Menu");
LanguageText.Add("GAME_STATS", "Statistics");
LanguageText.Add("GAME_HELP", "Help");
// Same layout as the German help text: two concatenation groups, with each control name followed
// by its indented action.
LanguageText.Add("GAME_HELP_CONTENT", ("WASD:\n" + "   run\nshift:\n" + "   sprint\nspace:\n" + "   jump\nmouse:\n" + "   shooting direction\nmouse left:\n" + "   shoot\nmouse right:\n" + "   flank") + ("\nTAB:\n" + "   show stats\nEnter:\n" + "   chat\nF1:\n" + "   help\nF12:\n" + "   take screenshot\nN:\n" + "   show/hide names"));
LanguageText.Add("GAME_GAMEOVER", "GAME OVER");
LanguageText.Add("GAME_RESTART", "Restart Match");
LanguageText.Add("GAME_DISCONNECT", "Disconnect");
LanguageText.Add("GAME_GREEN", "Green");
LanguageText.Add("GAME_YELLOW", "Yellow");
LanguageText.Add("GAME_SPECTATORS", "Spectators:");
LanguageText.Add("GAME_PING", "Ping:");
LanguageText.Add("GAME_GOALS", "Goals:");
LanguageText.Add("GAME_POSSESSION", "Ball Possession:");
LanguageText.Add("GAME_POSITION", "Ball Position:");
// Mirrors the German console help lines key for key, with the same '#' prefix and quoted command.
LanguageText.Add("CONSOLE_HELP_NAME", "# \'/name Blobinho\'  set the playername.");
LanguageText.Add("CONSOLE_HELP_VOLUME", "# \'/volume 100\'  set volume to a value between 0 and 100");
LanguageText.Add("CONSOLE_HELP_TUNEINPOL", "# \'/tuneInpol 0\'  reduces interpolation value for ball and players");
LanguageText.Add("CONSOLE_HELP_ADMINPW", "# \'/adminpw password\'  register as admin on server");
LanguageText.Add("CONSOLE_HELP_KICK", "# \'/kick Blobinho\'  kick player from server (admins only)");
LanguageText.Add("CONSOLE_HELP_SETADMINPW", "# \'/setadminpw newPassword\'  set server\'s admin password (admins only)");
LanguageText.Add("CONSOLE_HELP_SETPW", "# \'/setpw newPassword\'  set server\'s join password (admins only)");
LanguageText.Add("CONSOLE_HELP_RESTART", "# \'/restart\'  start new match (admins only)");
LanguageText.Add("CONSOLE_HELP_RESTARTSERVER", "# \'/restartServer\'  restart server (admins only)");
LanguageText.Add("CONSOLE_UNKNOWNCOMMAND", "# unknown command - ");
LanguageText.Add("CONSOLE_VOLUME1", "# volume set to ");
LanguageText.Add("CONSOLE_VOLUME2", "# volume is ");
LanguageText.Add("CONSOLE_EXPOL1", "# interpolation set to ");
LanguageText.Add("CONSOLE_EXPOL2", "# interpolation is ");
LanguageText.Add("CONSOLE_TUNEINPOL1", "# tuneInpol set to ");
LanguageText.Add("CONSOLE_TUNEINPOL2", "# tuneInpol is ");
LanguageText.Add("CONSOLE_NAME1", "# name set to ");
LanguageText.Add("CONSOLE_NAME2", "# your name is ");
LanguageText.Add("CONSOLE_YOUAREADMIN", "# You are admin now. Enter \'/help\' for a list of admin commands.");
LanguageText.Add("CONSOLE_WRONGADMINPW", "# Wrong admin password.");
LanguageText.Add("CONSOLE_NOTADMIN", "# You are not an admin. Login with \'/adminpw password.\'");
LanguageText.Add("CONSOLE_NOTNAME", "# This name is already in use.");
LanguageText.Add("CONSOLE_WELCOMEMSG1", "# Press \'F1\' to get help about the controls.");
LanguageText.Add("CONSOLE_WELCOMEMSG2", "# Enter /help in the chat, to get a list of commands.");
break;
}
}

public void Main() {
}
}
