// Stand-in for Unity's old multiplayer (Network, NetworkView, NetworkPlayer, MasterServer), a plain
// stand-in: it keeps the values the game sets and connects nowhere. No server starts, no peer
// connects, RPCs reach no one, and the connection test never gets past Undetermined.
using System;

namespace UnityEngine
{
	public enum RPCMode { Server = 0, Others = 1, OthersBuffered = 5, All = 2, AllBuffered = 6 }
	public enum NetworkPeerType { Disconnected, Server, Client, Connecting }
	public enum NetworkStateSynchronization { Off, ReliableDeltaCompressed, Unreliable }
	public enum NetworkDisconnection { LostConnection = 20, Disconnected = 19 }
	public enum NetworkConnectionError
	{
		NoError = 0, RSAPublicKeyMismatch = 21, InvalidPassword = 23, ConnectionFailed = 15, TooManyConnectedPlayers = 18,
		ConnectionBanned = 22, AlreadyConnectedToServer = 16, AlreadyConnectedToAnotherServer = -1, CreateSocketOrThreadFailure = -2,
		IncorrectParameters = -3, EmptyConnectTarget = -4, InternalDirectConnectFailed = -5, NATTargetNotConnected = 69,
		NATTargetConnectionLost = 71, NATPunchthroughFailed = 73
	}
	public enum ConnectionTesterStatus
	{
		Error = -2, Undetermined = -1, PublicIPIsConnectable = 2, PublicIPPortBlocked = 3, PublicIPNoServerStarted = 4,
		LimitedNATPunchthroughPortRestricted = 5, LimitedNATPunchthroughSymmetric = 6, NATpunchthroughFullCone = 7,
		NATpunchthroughAddressRestrictedCone = 8
	}
	public enum MasterServerEvent { RegistrationFailedGameName, RegistrationFailedGameType, RegistrationFailedNoServer, RegistrationSucceeded, HostListReceived }

	public struct NetworkPlayer
	{
		/// <summary>
		/// This stub gives the same loopback values to every player, while Unity reports each
		/// player's real address, port and guid.
		/// </summary>
		public string ipAddress { get { return "127.0.0.1"; } }
		public int port { get { return 0; } }
		public string guid { get { return "0"; } }
		public string externalIP { get { return "127.0.0.1"; } }
		public override string ToString() { return "0"; }
	}
	public struct NetworkViewID
	{
		public bool isMine { get { return true; } }
		public static NetworkViewID unassigned { get { return new NetworkViewID(); } }
	}
	public struct NetworkMessageInfo
	{
		public double timestamp;
		public NetworkPlayer sender;
		public NetworkViewID networkView;
	}

	public class HostData
	{
		public bool useNat;
		public string gameType = "", gameName = "", comment = "", guid = "";
		public int connectedPlayers, playerLimit, port;
		public string[] ip = new string[0];
		public bool passwordProtected;
	}

	public class NetworkView : Behaviour
	{
		public Component observed;
		public NetworkStateSynchronization stateSynchronization;
		public NetworkViewID viewID;
		public int group;
		public bool isMine { get { return true; } }
		public NetworkPlayer owner { get { return new NetworkPlayer(); } }
		public void RPC(string name, RPCMode mode, params object[] args) { }
		public void RPC(string name, NetworkPlayer target, params object[] args) { }
		public bool SetScope(NetworkPlayer player, bool relevancy) { return relevancy; }
	}

	public static class Network
	{
		public static string natFacilitatorIP = "127.0.0.1", proxyIP = "127.0.0.1", connectionTesterIP = "127.0.0.1", incomingPassword = "", proxyPassword = "";
		public static int natFacilitatorPort = 50005, proxyPort = 10746, connectionTesterPort = 10737, maxConnections, minimumAllocatableViewIDs = 100;
		public static bool useProxy, useNat, isMessageQueueRunning = true;
		public static float sendRate = 15f;
		public static NetworkPeerType peerType { get { return NetworkPeerType.Disconnected; } }
		public static bool isServer { get { return false; } }
		public static bool isClient { get { return false; } }
		public static NetworkPlayer player { get { return new NetworkPlayer(); } }
		public static NetworkPlayer[] connections { get { return new NetworkPlayer[0]; } }
		public static double time { get { return Time.realtimeSinceStartup; } }
		/// <summary>
		/// No server is started: this stub always returns a failure code, while Unity starts
		/// listening and returns NoError on success.
		/// </summary>
		public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat) { return NetworkConnectionError.CreateSocketOrThreadFailure; }
		public static NetworkConnectionError InitializeServer(int connections, int listenPort) { return NetworkConnectionError.CreateSocketOrThreadFailure; }
		/// <summary>
		/// This stub fails every connect at once, while Unity returns NoError when the attempt
		/// starts and reports success or failure later.
		/// </summary>
		public static NetworkConnectionError Connect(string IP, int remotePort) { return NetworkConnectionError.ConnectionFailed; }
		public static NetworkConnectionError Connect(string IP, int remotePort, string password) { return NetworkConnectionError.ConnectionFailed; }
		public static NetworkConnectionError Connect(string[] IPs, int remotePort) { return NetworkConnectionError.ConnectionFailed; }
		public static NetworkConnectionError Connect(string GUID) { return NetworkConnectionError.ConnectionFailed; }
		public static NetworkConnectionError Connect(HostData hostData) { return NetworkConnectionError.ConnectionFailed; }
		public static void Disconnect() { }
		public static void Disconnect(int timeout) { }
		public static void CloseConnection(NetworkPlayer target, bool sendDisconnectionNotification) { }
		public static void SetSendingEnabled(int group, bool enabled) { }
		public static void SetReceivingEnabled(NetworkPlayer player, int group, bool enabled) { }
		public static void SetLevelPrefix(int prefix) { }
		public static void RemoveRPCs(NetworkPlayer player) { }
		public static void RemoveRPCsInGroup(int group) { }
		public static void DestroyPlayerObjects(NetworkPlayer player) { }
		public static bool HavePublicAddress() { return false; }
		public static ConnectionTesterStatus TestConnection() { return ConnectionTesterStatus.Undetermined; }
		public static ConnectionTesterStatus TestConnection(bool forceTest) { return ConnectionTesterStatus.Undetermined; }
		public static ConnectionTesterStatus TestConnectionNAT() { return ConnectionTesterStatus.Undetermined; }
		public static ConnectionTesterStatus TestConnectionNAT(bool forceTest) { return ConnectionTesterStatus.Undetermined; }
		/// <summary>
		/// The group is ignored and nothing goes to other peers; Unity also creates the object on
		/// every connected peer.
		/// </summary>
		public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group) { return Object.Instantiate(prefab, position, rotation); }
		public static void Destroy(GameObject go) { Object.Destroy(go); }
		public static void Destroy(NetworkViewID viewID) { }
	}

	public static class MasterServer
	{
		public static string ipAddress = "127.0.0.1";
		public static int port = 23466;
		public static bool dedicatedServer;
		public static int updateRate;
		public static void RegisterHost(string gameTypeName, string gameName) { }
		public static void RegisterHost(string gameTypeName, string gameName, string comment) { }
		public static void UnregisterHost() { }
		public static void RequestHostList(string gameTypeName) { }
		public static HostData[] PollHostList() { return new HostData[0]; }
		public static void ClearHostList() { }
	}
}
