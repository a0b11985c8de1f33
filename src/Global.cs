/*
 * Holds process-wide static state for a networked ball game. The local player, the ball, UI and
 * round flags, timing, and settings such as port and player limit live in static fields that other
 * scripts read and write. cPlayer groups the network identity, name, team, transform and admin
 * flag of one player. ResetValues returns the per-round flags, fitness and elapsed time to their
 * start values and leaves the settings alone.
 */
using UnityEngine;

[System.Serializable]
public class cPlayer
{
	public NetworkPlayer netPlayer;
	public string name;
	public eTeamID team;
	public Transform transform;
	public bool isAdmin = false;
}

[System.Serializable]
public class Global : MonoBehaviour
{
	/// <summary>
	/// Static fields are shared by every instance and survive scene loads, so their values persist
	/// until they are assigned again or ResetValues runs.
	/// </summary>
	public static NetworkPlayer lastPlayerTouchingBall;
	public static cPlayer myPlayer;
	
	public static Transform football = null;
	public static Vector3 ballVelocity = Vector3.zero;
	
	public static Transform cursor = null;
	
	public static bool restartFlag = false;
	public static bool restartServerFlag = false;
	public static bool gameOverFlag = false;
	public static bool showIngameMenu = true;
	public static bool inGameChatActive = false;
	public static bool displayNames = true;
	public static bool initPlayersDone = false;

	public static bool changeNameFlag = false;

	public static float gameDuration = 1000; 
	public static float timeElapsed = 0.0f;
	public static float playerFitness = 0.0f;
	
	public static int maxStringLen = 14;
	
	public static string playerName = "Blobinho";
	
	/// <summary>
	/// This is an untyped UnityScript array, so elements must be cast when they are read.
	/// </summary>
	public static UnityScript.Lang.Array playersArray = new UnityScript.Lang.Array ();
		
	/*
	 * server settings
	 */
	public static int volume = 100;
	public static int maxPlayers = 10;
	public static int interpolation = 60;
	public static int tuneInpol = 0;

	public static string password = string.Empty;
	public static string adminPassword = "change me";
	
	public static bool dedicated = false;
	public static int chatLineTimeout = 30;
	public static string language = "english";
	public static int port = 25678;
	public static bool instantStart = false;
	public static int ping = 0;
	public static bool aimhelp = false;
	
	public static string masterServerIp = "203.0.113.17";
	public static int masterServerPort = 12345;
	
	public static string version = "beta4";
	public static string build = "047";
	public static string buildDate = "13.05.09";
	
	#region Functions
	
	public static void ResetValues()
	{
		// Fitness restarts at 100 here even though its field starts at 0. restartServerFlag,
		// changeNameFlag and gameDuration are left as they are.
		Global.playerFitness = 100.0f;
		Global.restartFlag = false;
		Global.gameOverFlag =  false;
		Global.showIngameMenu = true;
		Global.inGameChatActive = false;
		Global.displayNames = true;
		Global.initPlayersDone = false;
		Global.timeElapsed = 0.0f;
	}	
	#endregion
}
