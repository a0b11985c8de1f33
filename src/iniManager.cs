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
		INIFile derp = new INIFile(RuntimeServices.op_Addition(Application.dataPath, iniManager.configFile));
		Application.targetFrameRate = derp.ReadValue("Global", "fpsMax", Application.targetFrameRate);
		Global.playerName = derp.ReadValue("Global", "playerName", Global.playerName);
		Global.volume = derp.ReadValue("Global", "volume", Global.volume);
		Global.tuneInpol = derp.ReadValue("Global", "tuneInpol", Global.tuneInpol);
		Global.chatLineTimeout = derp.ReadValue("Global", "chatLineTimeout", Global.chatLineTimeout);
		Global.language = derp.ReadValue("Global", "language", Global.language);
		Global.aimhelp = derp.ReadValue("Global", "aimassistance", Global.aimhelp);
		Global.masterServerIp = derp.ReadValue("Global", "masterServerIp", Global.masterServerIp);
		Global.masterServerPort = derp.ReadValue("Global", "masterServerPort", Global.masterServerPort);
		Network.sendRate = derp.ReadValue("Server", "sendRate", (int) Network.sendRate);
		Global.maxPlayers = derp.ReadValue("Server", "maxPlayers", Global.maxPlayers);
		Global.dedicated = derp.ReadValue("Server", "dedicated", Global.dedicated);
		Global.password = derp.ReadValue("Server", "password", Global.password);
		Global.adminPassword = derp.ReadValue("Server", "adminPassword", Global.adminPassword);
		Global.port = derp.ReadValue("Server", "port", Global.port);
		Global.instantStart = derp.ReadValue("Server", "instantStart", Global.instantStart);
		Global.volume = Mathf.Clamp(Global.volume, 0, 100);
		Global.tuneInpol = Mathf.Clamp(Global.tuneInpol, 0, 20);
		Network.sendRate = Mathf.Clamp(Network.sendRate, 1f, 100f);
		Global.maxPlayers = Mathf.Clamp(Global.maxPlayers, 1, 32);
		Global.port = Mathf.Clamp(Global.port, 25600, 25800);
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
		INIFile foo = new INIFile();
		foo.WriteValue("Global", "fpsMax", Application.targetFrameRate);
		foo.WriteValue("Global", "playerName", Global.playerName);
		foo.WriteValue("Global", "volume", Global.volume);
		foo.WriteValue("Global", "tuneInpol", Global.tuneInpol);
		foo.WriteValue("Global", "chatLineTimeout", Global.chatLineTimeout);
		foo.WriteValue("Global", "language", Global.language);
		foo.WriteValue("Global", "aimassistance", Global.aimhelp);
		foo.WriteValue("Global", "masterServerIp", Global.masterServerIp);
		foo.WriteValue("Global", "masterServerPort", Global.masterServerPort);
		foo.WriteValue("Server", "sendRate", (int) Network.sendRate);
		foo.WriteValue("Server", "maxPlayers", Global.maxPlayers);
		foo.WriteValue("Server", "dedicated", Global.dedicated);
		foo.WriteValue("Server", "password", Global.password);
		foo.WriteValue("Server", "adminPassword", Global.adminPassword);
		foo.WriteValue("Server", "port", Global.port);
		foo.WriteValue("Server", "instantStart", Global.instantStart);
		foo.Save(RuntimeServices.op_Addition(Application.dataPath, iniManager.configFile));
	}

	public void Main()
	{
	}

	static iniManager()
	{
		iniManager.configFile = "/config.ini";
	}
}
