using System.Collections;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Puts the engine and the game's static state back as they were when the program started.
/// </summary>
static class World
{
	static readonly Dictionary<FieldInfo, object> start = typeof(Global).Assembly.GetTypes()
		.Where(t => !t.Name.Contains("<") && !t.ContainsGenericParameters)
		.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
		.Where(f => !f.IsLiteral && !f.IsInitOnly)
		.ToDictionary(f => f, f => f.GetValue(null));

	public static readonly string folder = Directory.CreateTempSubdirectory().FullName;

	/// <summary>
	/// What the game wrote to the log since the last reset.
	/// </summary>
	public static StringWriter log;

	public static void Reset()
	{
		log = new StringWriter();
		System.Console.SetOut(log);
		PlayerLoop.Reset();
		Application.dataPath = folder;
		Config("", "");
		foreach (var field in start)
		{
			object value = field.Value;
			if (value is UnityScript.Lang.Array)
			{
				value = new UnityScript.Lang.Array();
			}
			else if (value is Hashtable table)
			{
				value = new Hashtable(table);
			}
			else if (value is System.Random)
			{
				value = new System.Random(0);
			}
			field.Key.SetValue(null, value);
		}
	}

	/// <summary>
	/// Writes the settings file; the master server always points at this machine.
	/// </summary>
	public static void Config(string global, string server)
	{
		File.WriteAllText(folder + "/config.ini", "[Global]\nmasterServerIp=127.0.0.1\n" + global + "\n[Server]\n" + server + "\n");
	}

	/// <summary>
	/// Loads a level through the host's scene builders and runs its first frame.
	/// </summary>
	public static void Load(string level)
	{
		Scenes.Register();
		Application.LoadLevel(level);
		Frames(1);
	}

	/// <summary>
	/// Starts a server from the menu (or joins one as a client) and goes to the stadium.
	/// </summary>
	public static InGameMenu Stadium(bool server, bool dedicated = false)
	{
		Load("loader");
		if (server)
		{
			Click("Start Game");
			if (dedicated)
			{
				Click("Dedicated:");
			}
			Click("Start Server");
		}
		else
		{
			Network.Connect("127.0.0.1", 25678);
			Rpc(Find<GameMenu>(), "LoadGame", "1_Stadium");
		}
		Frames(3);
		return Find<InGameMenu>();
	}

	/// <summary>
	/// The server's ball as it arrives on a client.
	/// </summary>
	public static GameObject RemoteBall()
	{
		var ball = (GameObject) Object.Instantiate(Find<InGameMenu>().footballPrefab);
		ball.SendMessage("OnNetworkInstantiate", new NetworkMessageInfo());
		return ball;
	}

	/// <summary>
	/// A new object at the position with one component.
	/// </summary>
	public static T Add<T>(string name, Vector3 position) where T : Component
	{
		var go = new GameObject(name);
		go.transform.position = position;
		return go.AddComponent<T>();
	}

	public static T Find<T>() where T : Object
	{
		return (T) Object.FindObjectOfType(typeof(T));
	}

	/// <summary>
	/// Sends a message to every object, as the engine does for network events.
	/// </summary>
	public static void Broadcast(string message, object value)
	{
		foreach (GameObject go in Object.FindObjectsOfType(typeof(GameObject)))
		{
			go.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Joins a team as the server and puts the blob, facing +z, and the ball in place.
	/// </summary>
	public static GameObject Player(string team, Vector3 position, Vector3 ball)
	{
		Stadium(true);
		Click(team);
		Frames(1);
		Global.myPlayer.transform.position = position;
		Global.myPlayer.transform.rotation = Quaternion.identity;
		Global.football.position = ball;
		return Global.myPlayer.transform.gameObject;
	}

	public static void Key(string name)
	{
		Device.Press(name);
		Frames(1);
		Device.Release(name);
	}

	public static void Click(string text)
	{
		Device.Click(text);
		Frames(1);
	}

	public static void Type(string label, string text)
	{
		Device.Type(label, text);
		Frames(1);
	}

	/// <summary>
	/// Sends an RPC of the object's view to this peer itself, so its methods run here at once.
	/// </summary>
	public static void Rpc(Component c, string method, params object[] args)
	{
		c.networkView.RPC(method, Network.player, args);
	}

	public static T Field<T>(object o, string name)
	{
		return (T) o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
	}

	public static void Frames(int count, float deltaTime = 0.02f)
	{
		for (int i = 0; i < count; i++)
		{
			PlayerLoop.Step(deltaTime);
		}
	}
}
