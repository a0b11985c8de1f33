// Stand-in for the Unity engine's networking: one process is one peer and no transport is built.
// RPCs meant for this peer run at once; those meant for others are kept in Network.sent.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum RPCMode { Server, Others, All, AllBuffered }

	public enum NetworkPeerType { Disconnected, Server, Client }

	public enum NetworkDisconnection { LostConnection, Disconnected }

	public enum NetworkConnectionError { NoError, ConnectionFailed, InvalidPassword }

	public enum ConnectionTesterStatus
	{
		Error = -2,
		Undetermined = -1,
		PrivateIPNoNATPunchthrough,
		PrivateIPHasNATPunchThrough,
		PublicIPIsConnectable,
		PublicIPPortBlocked,
		PublicIPNoServerStarted
	}

	[AttributeUsage(AttributeTargets.Method)]
	public class RPC : Attribute
	{
	}

	public struct NetworkPlayer
	{
		internal int index;

		public NetworkPlayer(int index)
		{
			this.index = index;
		}

		public static bool operator ==(NetworkPlayer a, NetworkPlayer b)
		{
			return a.index == b.index;
		}

		public static bool operator !=(NetworkPlayer a, NetworkPlayer b)
		{
			return a.index != b.index;
		}

		public override bool Equals(object o)
		{
			return o is NetworkPlayer p && p.index == index;
		}

		public override int GetHashCode()
		{
			return index;
		}

		public override string ToString()
		{
			return index.ToString();
		}
	}

	public struct NetworkMessageInfo
	{
		public NetworkPlayer sender;
		public double timestamp;
	}

	/// <summary>
	/// One RPC meant for other peers: target is an RPCMode or a NetworkPlayer.
	/// </summary>
	public class RPCCall
	{
		public NetworkView view;
		public string method;
		public object target;
		public object[] args;
	}

	public class NetworkView : Behaviour
	{
		public NetworkPlayer owner;
		public int group;

		public bool isMine
		{
			get { return owner == Network.player; }
		}

		public void RPC(string name, RPCMode mode, params object[] args)
		{
			bool here = mode == RPCMode.All || mode == RPCMode.AllBuffered || mode == RPCMode.Server && Network.isServer;
			Send(name, mode, args, here, !(mode == RPCMode.Server && Network.isServer));
		}

		public void RPC(string name, NetworkPlayer target, params object[] args)
		{
			Send(name, target, args, target == Network.player, target != Network.player);
		}

		void Send(string name, object target, object[] args, bool here, bool away)
		{
			if (away)
			{
				Network.sent.Add(new RPCCall { view = this, method = name, target = target, args = args });
			}
			if (here)
			{
				Receive(Network.player, name, args);
			}
		}

		/// <summary>
		/// Runs an RPC that the peer sender sent to this view.
		/// </summary>
		public void Receive(NetworkPlayer sender, string name, object[] args)
		{
			var info = new NetworkMessageInfo { sender = sender, timestamp = Network.time };
			foreach (MonoBehaviour b in gameObject.components.OfType<MonoBehaviour>().ToList())
			{
				foreach (MethodInfo m in PlayerLoop.Methods(b.GetType(), name).Where(m => m.IsDefined(typeof(RPC))))
				{
					ParameterInfo[] ps = m.GetParameters();
					bool withInfo = ps.Length > 0 && ps[ps.Length - 1].ParameterType == typeof(NetworkMessageInfo);
					if (ps.Length - (withInfo ? 1 : 0) == args.Length)
					{
						object[] values = args.Select((a, i) => a is IConvertible && a.GetType() != ps[i].ParameterType ? Convert.ChangeType(a, ps[i].ParameterType) : a).ToArray();
						PlayerLoop.Invoke(b, m, withInfo ? values.Append(info).ToArray() : values);
					}
				}
			}
		}
	}

	public static class Network
	{
		public static NetworkPeerType peerType;
		public static NetworkPlayer player;
		public static float sendRate = 15f;
		public static bool useNat;
		public static string incomingPassword = "";
		public static bool isMessageQueueRunning = true;
		public static int maxConnections;
		public static List<NetworkPlayer> connections = new List<NetworkPlayer>();
		public static List<RPCCall> sent = new List<RPCCall>();

		/// <summary>
		/// What TestConnection answers: there is no tester server here, so Error unless set.
		/// </summary>
		public static ConnectionTesterStatus testStatus = ConnectionTesterStatus.Error;

		/// <summary>
		/// The address, port and password of the last Connect.
		/// </summary>
		public static string connectedTo;
		public static int connectedPort;
		public static string connectPassword;

		public static bool isServer
		{
			get { return peerType == NetworkPeerType.Server; }
		}

		public static bool isClient
		{
			get { return peerType == NetworkPeerType.Client; }
		}

		public static double time
		{
			get { return Time.time; }
		}

		internal static void Reset()
		{
			peerType = NetworkPeerType.Disconnected;
			player = new NetworkPlayer(0);
			sendRate = 15f;
			useNat = false;
			incomingPassword = "";
			connections.Clear();
			sent.Clear();
			testStatus = ConnectionTesterStatus.Error;
			connectedTo = connectPassword = null;
			MasterServer.hosts.Clear();
			MasterServer.dedicatedServer = false;
		}

		static void SendToAll(string message, object value)
		{
			foreach (GameObject go in GameObject.scene.ToList())
			{
				go.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
			}
		}

		public static NetworkConnectionError InitializeServer(int connections, int listenPort)
		{
			// Only the peer state is set here: no port is opened and no OnServerInitialized
			// message goes out, which Unity sends once the server is up.
			peerType = NetworkPeerType.Server;
			player = new NetworkPlayer(0);
			maxConnections = connections;
			connectedPort = listenPort;
			return NetworkConnectionError.NoError;
		}

		/// <summary>
		/// Does nothing in this stub; in Unity this call sets up the security layer that encrypts
		/// the server's traffic.
		/// </summary>
		public static void InitializeSecurity()
		{
		}

		public static NetworkConnectionError Connect(string ip, int port, string password = "")
		{
			// The connection always counts as made at once, and OnConnectedToServer and
			// OnFailedToConnect are never sent; in Unity the attempt runs in the background and
			// ends in one of those two messages.
			peerType = NetworkPeerType.Client;
			player = new NetworkPlayer(1);
			connectedTo = ip;
			connectedPort = port;
			connectPassword = password;
			return NetworkConnectionError.NoError;
		}

		public static NetworkConnectionError Connect(string[] ips, int port, string password = "")
		{
			return Connect(ips[0], port, password);
		}

		public static void Disconnect()
		{
			if (peerType != NetworkPeerType.Disconnected)
			{
				peerType = NetworkPeerType.Disconnected;
				player = new NetworkPlayer(0);
				connections.Clear();
				SendToAll("OnDisconnectedFromServer", NetworkDisconnection.Disconnected);
			}
		}

		public static void CloseConnection(NetworkPlayer target, bool sendDisconnectionNotification)
		{
			if (isServer)
			{
				connections.Remove(target);
				SendToAll("OnPlayerDisconnected", target);
			}
		}

		public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group)
		{
			// Unlike Unity, where the call is buffered and sent to the other peers, nothing is
			// added to Network.sent here, so RemoveRPCs cannot remove this instantiation.
			var go = (GameObject) Object.Instantiate(prefab, position, rotation);
			NetworkView view = go.networkView;
			view.owner = player;
			view.group = group;
			go.SendMessage("OnNetworkInstantiate", new NetworkMessageInfo { sender = player, timestamp = time }, SendMessageOptions.DontRequireReceiver);
			return go;
		}

		public static void DestroyPlayerObjects(NetworkPlayer owner)
		{
			foreach (GameObject go in GameObject.scene.Where(g => g.networkView && g.networkView.owner == owner).ToList())
			{
				Object.Destroy(go);
			}
		}

		public static void RemoveRPCs(NetworkPlayer owner)
		{
			sent.RemoveAll(c => c.view.owner == owner && c.target is RPCMode m && m == RPCMode.AllBuffered);
		}

		public static void RemoveRPCsInGroup(int group)
		{
			sent.RemoveAll(c => c.view.group == group && c.target is RPCMode m && m == RPCMode.AllBuffered);
		}

		/// <summary>
		/// Does nothing in this stub; Unity adds this prefix to the network view IDs of the next
		/// level.
		/// </summary>
		public static void SetLevelPrefix(int prefix)
		{
		}

		/// <summary>
		/// The group and flag are ignored here, while Unity turns sending for that group off or on.
		/// </summary>
		public static void SetSendingEnabled(int group, bool enabled)
		{
		}

		public static bool HavePublicAddress()
		{
			// Always false here; Unity checks whether the machine has a public address.
			return false;
		}

		public static ConnectionTesterStatus TestConnection()
		{
			return testStatus;
		}

		public static ConnectionTesterStatus TestConnectionNAT()
		{
			return testStatus;
		}
	}

	public class HostData
	{
		public string gameType;
		public string gameName;
		public string comment;
		public int connectedPlayers;
		public int playerLimit;
		public bool passwordProtected;
		public bool useNat;
		public string[] ip;
		public int port;
	}

	/// <summary>
	/// The master server's table, kept in this process; ipAddress and port are never contacted.
	/// </summary>
	public static class MasterServer
	{
		public static string ipAddress;
		public static int port;
		public static bool dedicatedServer;
		public static List<HostData> hosts = new List<HostData>();
		static HostData[] received = new HostData[0];

		public static void RegisterHost(string gameTypeName, string gameName, string comment)
		{
			UnregisterHost();
			hosts.Add(new HostData { gameType = gameTypeName, gameName = gameName, comment = comment, connectedPlayers = Network.connections.Count + 1, playerLimit = Network.maxConnections, passwordProtected = Network.incomingPassword.Length > 0, useNat = Network.useNat, ip = new[] { "127.0.0.1" }, port = Network.connectedPort });
		}

		public static void UnregisterHost()
		{
			hosts.RemoveAll(h => h.ip[0] == "127.0.0.1" && h.port == Network.connectedPort);
		}

		public static void RequestHostList(string gameTypeName)
		{
			received = hosts.Where(h => h.gameType == gameTypeName).ToArray();
		}

		public static HostData[] PollHostList()
		{
			return received;
		}
	}

	/// <summary>
	/// An ordered list of values: a written stream can be read by a new BitStream made from it.
	/// </summary>
	public class BitStream
	{
		List<object> values = new List<object>();
		int read = -1;

		public BitStream()
		{
		}

		public BitStream(BitStream written)
		{
			values = written.values;
			read = 0;
		}

		public bool isWriting
		{
			get { return read < 0; }
		}

		public void Serialize(ref bool value)
		{
			Pass(ref value);
		}

		public void Serialize(ref int value)
		{
			Pass(ref value);
		}

		public void Serialize(ref float value)
		{
			Pass(ref value);
		}

		public void Serialize(ref Vector3 value)
		{
			Pass(ref value);
		}

		public void Serialize(ref Quaternion value)
		{
			Pass(ref value);
		}

		void Pass<T>(ref T value)
		{
			if (isWriting)
			{
				values.Add(value);
			}
			else
			{
				value = (T) values[read++];
			}
		}
	}
}
