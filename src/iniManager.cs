/*
 * Loads and saves game and server settings in config.ini under the application's data folder, in
 * the sections Global and Server. LoadIni reads each key with the current value passed as the
 * default, then clamps the numbers and trims the strings. SaveIni writes the same keys from the
 * current values to the same path.
 */
using UnityEngine;

using System;

using Boo.Lang.Runtime;

using UnityScript.Lang;

[Serializable]

public class iniManager : MonoBehaviour

{
	private static string configFile;
	public static void LoadIni()
	{
		INIFile ini = new INIFile(RuntimeServices.op_Addition(Application.dataPath, iniManager.configFile));
		Application.targetFrameRate = ini.ReadValue("Global", "fpsMax", Application.targetFrameRate);
		Global.playerName = ini.ReadValue("Global", "playerName", Global.playerName);
		Global.volume = ini.ReadValue("Global", "volume", Global.volume);
		Global.tuneInpol = ini.ReadValue("Global", "tuneInpol", Global.tuneInpol);
		Global.chatLineTimeout = ini.ReadValue("Global", "chatLineTimeout", Global.chatLineTimeout);
		Global.language = ini.ReadValue("Global", "language", Global.language);
		Global.aimhelp = ini.ReadValue("Global", "aimassistance", Global.aimhelp);
		Global.masterServerIp = ini.ReadValue("Global", "masterServerIp", Global.masterServerIp);
		Global.masterServerPort = ini.ReadValue("Global", "masterServerPort", Global.masterServerPort);
		// sendRate goes through int both ways, so a fraction is dropped; e.g. 15.5 is saved as 15.
		Network.sendRate = ini.ReadValue("Server", "sendRate", (int) Network.sendRate);
		Global.maxPlayers = ini.ReadValue("Server", "maxPlayers", Global.maxPlayers);
		Global.dedicated = ini.ReadValue("Server", "dedicated", Global.dedicated);
		Global.password = ini.ReadValue("Server", "password", Global.password);
		Global.adminPassword = ini.ReadValue("Server", "adminPassword", Global.adminPassword);
		Global.port = ini.ReadValue("Server", "port", Global.port);
		Global.instantStart = ini.ReadValue("Server", "instantStart", Global.instantStart);
		// Clamping runs after every read, so out-of-range file values are corrected; e.g. port
		// 30000 becomes 25800 and maxPlayers 0 becomes 1.
		Global.volume = Mathf.Clamp(Global.volume, 0, 100);
		Global.tuneInpol = Mathf.Clamp(Global.tuneInpol, 0, 20);
		Network.sendRate = Mathf.Clamp(Network.sendRate, 1f, 100f);
		Global.maxPlayers = Mathf.Clamp(Global.maxPlayers, 1, 32);
		Global.port = Mathf.Clamp(Global.port, 25600, 25800);
		// Strings longer than Global.maxStringLen are cut to that length; shorter ones stay as
		// they are.
		if (Global.playerName.Length > Global.maxStringLen)
		{
			Global.playerName = Global.playerName.Remove(Global.maxStringLen);
		}
		if (Global.password.Length > Global.maxStringLen)
		{
			Global.password = Global.password.Remove(Global.maxStringLen);
		}
		if (Global.adminPassword.Length > Global.maxStringLen)
		{
			Global.adminPassword = Global.adminPassword.Remove(Global.maxStringLen);
		}
	}

	public static void SaveIni()
	{
		// Starts from a new INIFile rather than the one read in LoadIni, and fills it with exactly
		// the keys listed below.
		INIFile ini = new INIFile();
		ini.WriteValue("Global", "fpsMax", Application.targetFrameRate);
		ini.WriteValue("Global", "playerName", Global.playerName);
		ini.WriteValue("Global", "volume", Global.volume);
		ini.WriteValue("Global", "tuneInpol", Global.tuneInpol);
		ini.WriteValue("Global", "chatLineTimeout", Global.chatLineTimeout);
		ini.WriteValue("Global", "language", Global.language);
		ini.WriteValue("Global", "aimassistance", Global.aimhelp);
		ini.WriteValue("Global", "masterServerIp", Global.masterServerIp);
		ini.WriteValue("Global", "masterServerPort", Global.masterServerPort);
		ini.WriteValue("Server", "sendRate", (int) Network.sendRate);
		ini.WriteValue("Server", "maxPlayers", Global.maxPlayers);
		ini.WriteValue("Server", "dedicated", Global.dedicated);
		ini.WriteValue("Server", "password", Global.password);
		ini.WriteValue("Server", "adminPassword", Global.adminPassword);
		ini.WriteValue("Server", "port", Global.port);
		ini.WriteValue("Server", "instantStart", Global.instantStart);
		// Saves to the same path that LoadIni reads from.
		ini.Save(RuntimeServices.op_Addition(Application.dataPath, iniManager.configFile));
	}

	public void Main()
	{
	}

	static iniManager()
	{
		// The leading slash joins the name onto Application.dataPath, which has no trailing
		// separator.
		iniManager.configFile = "/config.ini";
	}
}
