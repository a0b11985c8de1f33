/*
 * Checks that settings load with defaults, limits and cuts and survive a save and reload, the ini
 * parser's rules for comments, repeats and booleans, and text lookup by language.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class SettingsTests
{
	readonly string folder = World.folder;

	public SettingsTests()
	{
		World.Reset();
	}

	[Fact]
	public void LoadIniClampsAndCutsAndSaveIniReadsBack()
	{
		// World.Reset writes a config.ini, so it is deleted here to get the defaults used when the
		// file is missing.
		File.Delete(folder + "/config.ini");
		iniManager.LoadIni();
		Assert.Equal("Blobinho", Global.playerName);
		Assert.Equal(25678, Global.port);

		// Every value is too long or out of range: names and passwords are cut to 14 characters,
		// volume 150 becomes 100, tuneInpol -4 becomes 0, maxPlayers 99 becomes 32, port 80
		// becomes 25600 and sendRate 500 becomes 100.
		File.WriteAllText(folder + "/config.ini", "[Global]\nplayerName=ABCDEFGHIJKLMNOPQ\nvolume=150\ntuneInpol=-4\nlanguage=deutsch\naimassistance=1\n\n[Server]\nmaxPlayers=99\nport=80\nsendRate=500\npassword=abcdefghijklmnopq\nadminPassword=0123456789abcdefg\ndedicated=1\n");
		iniManager.LoadIni();
		Assert.Equal("ABCDEFGHIJKLMN", Global.playerName);
		Assert.Equal(100, Global.volume);
		Assert.Equal(0, Global.tuneInpol);
		Assert.Equal(32, Global.maxPlayers);
		Assert.Equal(25600, Global.port);
		Assert.Equal(100f, Network.sendRate);
		Assert.Equal("abcdefghijklmn", Global.password);
		Assert.Equal("0123456789abcd", Global.adminPassword);
		Assert.True(Global.dedicated && Global.aimhelp);
		Assert.Equal("deutsch", Global.language);

		Global.playerName = "Keeper";
		Global.volume = 40;
		Global.instantStart = true;
		Global.masterServerIp = "localhost";
		Global.masterServerPort = 23466;
		// The saved values are overwritten before reloading, so the checks pass only if they went
		// through the file.
		iniManager.SaveIni();
		Global.playerName = "x";
		Global.volume = 0;
		Global.instantStart = false;
		Global.masterServerIp = "";
		Global.masterServerPort = 0;
		iniManager.LoadIni();
		Assert.Equal("Keeper", Global.playerName);
		Assert.Equal(40, Global.volume);
		Assert.True(Global.instantStart);
		Assert.Equal("localhost:23466", Global.masterServerIp + ":" + Global.masterServerPort);
	}

	[Fact]
	public void IniFileRules()
	{
		// Comments, even indented, are skipped; a repeated key keeps its last value and a repeated
		// [A] merges, so only two sections are listed.
		File.WriteAllText(folder + "/rules.ini", "; a comment\n\n[A]\nkey=1\nkey=2\n  ; indented comment\n[B]\nname=first\n[A]\nother=3\n");
		var ini = new INIFile(folder + "/rules.ini");
		Assert.Equal(2, ini.ReadValue("A", "key", 0));
		Assert.Equal(3, ini.ReadValue("A", "other", 0));
		Assert.Equal("first", ini.ReadValue("B", "name", "none"));
		Assert.Equal("none", ini.ReadValue("B", "missing", "none"));
		Assert.Equal("none", ini.ReadValue("C", "name", "none"));
		Assert.Equal(2, ini.GetSectionList().Count);

		ini.WriteValue("B", "on", true);
		ini.WriteValue("B", "off", false);
		ini.Save(folder + "/rules.ini");
		Assert.Contains("on=1", File.ReadAllText(folder + "/rules.ini"));
		var read = new INIFile(folder + "/rules.ini");
		Assert.True(read.ReadValue("B", "on", false));
		Assert.False(read.ReadValue("B", "off", true));
	}

	[Fact]
	public void TextsInEitherLanguage()
	{
		Global.language = "deutsch";
		LNG.Init();
		Assert.Equal("Beenden", LNG.Get("MENU_BT_QUIT"));
		// A language with no texts falls back to English.
		Global.language = "klingon";
		LNG.Init();
		Assert.Equal("Quit", LNG.Get("MENU_BT_QUIT"));
		Assert.Equal("!!Key = NOPE not found!!", LNG.Get("NOPE"));
	}
}
