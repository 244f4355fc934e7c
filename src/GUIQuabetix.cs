/*
 * Runs the online lobby and match setup for a two-player racing game, using a web chat room that
 * the game polls and Unity's legacy networking. Start fetches the addresses of the master server,
 * NAT facilitator, proxy and connection tester. TestAndLogin checks the public IP and NAT type,
 * then Login registers the user and Beacon polls the room through Beam every 12 seconds. Beam
 * parses the player list and the chat lines, whose plain-text messages carry invitations, replies
 * and server-ready notices. An accepted invitation starts Gotoplay, where the host and the client
 * trade track hashes before the race scene loads. Most state sits in public static fields that
 * other GUI classes share, so the resets in Start, Login, BackToList and Logout matter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using UnityEngine;
using Boo.Lang.Runtime;
using Boo.Lang;
using UnityScript.Lang;

/// <summary>
/// The component reaches its peer through networkView RPCs, so the same GameObject needs a
/// NetworkView. Other classes reach the component through the static instance field that Awake
/// sets.
/// </summary>
[Serializable]
public class GUIQuabetix : MonoBehaviour
{
	/// <summary>
	/// Becomes true only after Login gets a user id back from the room. Beacon keeps polling while
	/// it is true, and Update logs out when the About or Editor scene is loaded while it is true.
	/// </summary>
	[NonSerialized]
	public static bool loggedin;

	/// <summary>
	/// Parallel to statuslist: index j in both arrays is the same room entry. Beam rebuilds both,
	/// and Invite reads them at selectfriend.
	/// </summary>
	[NonSerialized]
	public static string[] friendslist;

	/// <summary>
	/// Each entry holds the text before "#" in the room name, such as "available" or "playing".
	/// Beam replaces the entry for the local user with "me".
	/// </summary>
	[NonSerialized]
	public static string[] statuslist;

	[NonSerialized]
	public static int selectfriend;

	[NonSerialized]
	public static int prevSelectfriend;

	private string templist;

	private string temptrack;

	/// <summary>
	/// Parsed from the second and third space-separated tokens of an incoming invitation, then used
	/// to look up the track type and track name.
	/// </summary>
	[NonSerialized]
	public static int templistNumber;

	[NonSerialized]
	public static int temptrackNumber;

	private bool connected;

	[NonSerialized]
	public static float leaveTime;

	/// <summary>
	/// Counts consecutive polls in which the invited player or the opponent is missing from the
	/// room. When only one of them is set, the message appears on the fourth missed poll. When both
	/// are set, each miss adds 2, so it appears after two misses.
	/// </summary>
	private int disconncounter;

	/// <summary>
	/// senderpubip, senderlocip and sendernat come from an incoming invitation. Gotoplay's client
	/// branch uses them to choose how to reach the host.
	/// </summary>
	private string senderpubip;

	private string senderlocip;

	private bool sendernat;

	/// <summary>
	/// Set by TestAndLogin and sent inside every invitation. When it equals the inviter's public
	/// IP, the client connects over the local network.
	/// </summary>
	private string myPubIP;

	private string myLocIP;

	private int serverPort;

	/// <summary>
	/// Empty means the network tests passed. MyNetworkTest or PublicIPTest fill it in, and
	/// TestAndLogin reads it after doneTesting turns true.
	/// </summary>
	private string connectionError;

	/// <summary>
	/// TestAndLogin waits a frame at a time until this is set. It is set by MyNetworkTest, or by
	/// PublicIPTest when a blocked port hands the test over to it.
	/// </summary>
	[NonSerialized]
	public static bool doneTesting;

	[NonSerialized]
	public static bool allTests;

	[NonSerialized]
	public static bool hidesome;

	/// <summary>
	/// Set by Beam when the host's "Server ready" line arrives. Gotoplay's client branch waits on
	/// it before connecting.
	/// </summary>
	private bool serverready;

	/// <summary>
	/// Start, Login and BackToList clear it. Both branches of Gotoplay wait up to their deadline
	/// for it to become true.
	/// </summary>
	[NonSerialized]
	public static bool connectedtoserver;

	/// <summary>
	/// Set by OnServerInitialized. The host branch of Gotoplay waits on it.
	/// </summary>
	private bool serverinitialized;

	/// <summary>
	/// Update consumes it once, sending a single LoadGame RPC per request.
	/// </summary>
	[NonSerialized]
	public static bool restartGame;

	private bool useNAT;

	private bool usePRX;

	/// <summary>
	/// Holds the first token of the host's "Server ready" message. It is either a GUID for NAT
	/// punchthrough or an "ip:port" pair when the host runs behind the proxy.
	/// </summary>
	private string serverGUID;

	private string servermsg;

	[NonSerialized]
	public static GUIQuabetix instance;

	[NonSerialized]
	public static string username = "Username";

	[NonSerialized]
	public static string password = "Password";

	[NonSerialized]
	public static Vector2 scrollViewVector = Vector2.zero;

	[NonSerialized]
	public static string errorstring = string.Empty;

	[NonSerialized]
	public static string msgstring = string.Empty;

	[NonSerialized]
	public static string userid = string.Empty;

	/// <summary>
	/// Takes the first "^" field of every poll reply and is sent back as ajx_last in each later
	/// poll and message.
	/// </summary>
	[NonSerialized]
	public static string lastID = "0";

	[NonSerialized]
	public static string servername = "http://www.game-host.example/MotorbikeRoom/";

	/// <summary>
	/// Prefix of every invitation and invitation reply. An invitation with another prefix is
	/// answered with a "Different protocols" message.
	/// </summary>
	[NonSerialized]
	public static string protocol = "004";

	[NonSerialized]
	public static string invitedby = string.Empty;

	[NonSerialized]
	public static string invited = string.Empty;

	/// <summary>
	/// Joined to username to form the room name, as in "available#" + name. Beam splits player
	/// entries at "#" to get back the status and the name.
	/// </summary>
	[NonSerialized]
	public static string status = string.Empty;

	[NonSerialized]
	public static string opponent = string.Empty;

	[NonSerialized]
	public static string gameID = string.Empty;

	/// <summary>
	/// True on the side that hosted. GoToNextGame uses it to decide which side loads the next race.
	/// </summary>
	[NonSerialized]
	public static bool server = true;

	[NonSerialized]
	public static bool endController;

	/// <summary>
	/// Stays empty until the peer's track hash arrives. The wait loops in Gotoplay and GoToNextGame
	/// poll it.
	/// </summary>
	[NonSerialized]
	public static string receivedHash;

	[NonSerialized]
	public static bool trackReceived;

	[NonSerialized]
	public static int wins1;

	[NonSerialized]
	public static int wins2;

	/// <summary>
	/// The LoadGame RPC always sends this value plus 1.
	/// </summary>
	[NonSerialized]
	public static int lastLevelPrefix = 1;

	public GUIQuabetix()
	{
		templist = string.Empty;
		temptrack = string.Empty;
		senderpubip = string.Empty;
		senderlocip = string.Empty;
		// Start sets the port again, so 25002 also holds after a scene reload.
		serverPort = 25002;
		connectionError = string.Empty;
		servermsg = string.Empty;
	}

	public virtual void Awake()
	{
		// The last instance to run Awake becomes the one other classes reach.
		instance = this;
	}

	public virtual void Start()
	{
		serverPort = 25002;
		useNAT = true;
		usePRX = false;
		// UpdateServers runs alongside the rest of Start, so the network endpoints change only
		// once its download ends.
		StartCoroutine_Auto(UpdateServers());
		connectedtoserver = false;
		serverready = false;
		serverinitialized = false;
		leaveTime = 0f;
		GUISettingss.disabled = false;
		restartGame = false;
		invited = string.Empty;
		invitedby = string.Empty;
		serverGUID = string.Empty;
		// Empty arrays let code read these lists before the first poll and find zero entries
		// instead of null.
		friendslist = new string[0];
		statuslist = new string[0];
	}

	/// <summary>
	/// Expects eight newline-separated lines, in pairs of address and port: master server, NAT
	/// facilitator, proxy and connection tester. On a download error it uses fixed fallback values
	/// instead.
	/// </summary>
	public virtual IEnumerator UpdateServers()
	{
		WWW getserver = new WWW("http://www.game-host.example/IslandRacer/servers.txt");
		yield return getserver;
		if (string.IsNullOrEmpty(getserver.error))
		{
			// "\n"[0] is the newline char, so Split takes a single separator.
			string[] lines = getserver.text.Split("\n"[0]);
			MasterServer.ipAddress = lines[0];
			MasterServer.port = UnityBuiltins.parseInt(lines[1]);
			Network.natFacilitatorIP = lines[2];
			Network.natFacilitatorPort = UnityBuiltins.parseInt(lines[3]);
			Network.proxyIP = lines[4];
			Network.proxyPort = UnityBuiltins.parseInt(lines[5]);
			Network.connectionTesterIP = lines[6];
			Network.connectionTesterPort = UnityBuiltins.parseInt(lines[7]);
		}
		else
		{
			MasterServer.ipAddress = "203.0.113.26";
			MasterServer.port = 7778;
			Network.natFacilitatorIP = "203.0.113.26";
			Network.natFacilitatorPort = 7779;
			Network.proxyIP = "203.0.113.26";
			Network.proxyPort = 7780;
			Network.connectionTesterIP = "203.0.113.26";
			Network.connectionTesterPort = 7781;
		}
	}

	/// <summary>
	/// Loading the About or Editor scene ends any session: it starts Logout and drops the network
	/// connection.
	/// </summary>
	public virtual void Update()
	{
		if (Application.loadedLevelName == "About" || Application.loadedLevelName == "Editor")
		{
			if (loggedin)
			{
				StartCoroutine_Auto(Logout());
				Network.Disconnect();
			}
		}
		if (restartGame)
		{
			restartGame = false;
			// AllBuffered runs LoadGame on every peer, this one included, and replays it for peers
			// that connect later.
			networkView.RPC("LoadGame", RPCMode.AllBuffered, new object[1] { lastLevelPrefix + 1 });
		}
	}

	/// <summary>
	/// Disables the settings GUI while it fetches the public IP, runs the NAT test, and then either
	/// shows an error for 18 seconds or waits 6 seconds and starts Login. allTests is true only
	/// when Login was started.
	/// </summary>
	public virtual IEnumerator TestAndLogin()
	{
		GUISettingss.disabled = true;
		errorstring = "Checking network. Please wait...";
		doneTesting = false;
		allTests = false;
		WWW myPubIPWWW = new WWW("http://www.game-host.example/MotorbikeRoom/MyIP.php");
		yield return myPubIPWWW;
		if (!string.IsNullOrEmpty(myPubIPWWW.error))
		{
			doneTesting = false;
			errorstring = "Error: " + myPubIPWWW.error + " Please check your network and try again.";
			yield return new WaitForSeconds(18f);
			errorstring = string.Empty;
			GUISettingss.disabled = false;
		}
		else
		{
			myPubIP = myPubIPWWW.text;
			// Removes every space from the public IP text before it is sent in invitations or
			// compared with an inviter's IP.
			myPubIP = myPubIP.Replace(" ", string.Empty);
			myLocIP = Network.player.ipAddress;
			connectionError = string.Empty;
			StartCoroutine_Auto(MyNetworkTest());
			// MyNetworkTest is still running, so the coroutine yields one frame at a time until
			// the test sets doneTesting.
			while (!doneTesting)
			{
				yield return null;
			}
			if (connectionError != string.Empty)
			{
				doneTesting = false;
				errorstring = "Error: " + connectionError;
				yield return new WaitForSeconds(18f);
				errorstring = string.Empty;
				GUISettingss.disabled = false;
				allTests = false;
			}
			else
			{
				yield return new WaitForSeconds(6f);
				GUISettingss.disabled = false;
				StartCoroutine_Auto(Login());
				allTests = true;
			}
		}
	}

	/// <summary>
	/// Gotoplay calls this when a stage passes its deadline. It drops the invitation and opponent
	/// state, marks the user available again and shows a timeout message for 18 seconds.
	/// </summary>
	public virtual IEnumerator BackToList()
	{
		connectedtoserver = false;
		serverready = false;
		status = "available#";
		opponent = string.Empty;
		msgstring = string.Empty;
		hidesome = false;
		invited = string.Empty;
		invitedby = string.Empty;
		errorstring = "Connection timed out. Please try again.";
		yield return new WaitForSeconds(18f);
		errorstring = string.Empty;
	}

	/// <summary>
	/// Unity calls this once InitializeServer finishes, which ends the host's first wait in
	/// Gotoplay. Behind the proxy, the proxy-side "ip:port" is kept so it can go out as the first
	/// token of the ready message.
	/// </summary>
	public virtual void OnServerInitialized(NetworkPlayer player)
	{
		serverinitialized = true;
		if (Network.useProxy)
		{
			Debug.Log("Successfully started server with PROXY support. We are connectable through " + player.ipAddress + ":" + player.port);
			servermsg = player.ipAddress + ":" + player.port;
		}
	}

	/// <summary>
	/// Each wait yields one frame and falls back to BackToList once its deadline passes. The host
	/// restarts its clock after the server starts and then allows 120 s to connect, 140 s for the
	/// hash and 240 s to leave Settings. The client measures everything from the start: 100 s, 120,
	/// 140, 200 and 240.
	/// </summary>
	public virtual IEnumerator Gotoplay(int turn)
	{
		wins1 = 0;
		wins2 = 0;
		trackReceived = false;
		receivedHash = string.Empty;
		float initTime = Time.time;
		GUINavegation.gamestate = "RESTARTONLINE";
		status = "playing#";
		if (turn == 1)
		{
			server = true;
			endController = true;
			GUISettingss.player1 = username;
			GUISettingss.player2 = opponent;
			// The proxy is used only when the network test allowed it and the player's setting
			// enables it.
			Network.useProxy = usePRX && GUISettingss.proxyUse;
			if (Network.useProxy)
			{
				// The server accepts 4 connections on serverPort. NAT punchthrough is off under
				// the proxy and follows useNAT otherwise.
				Network.InitializeServer(4, serverPort, false);
			}
			else
			{
				Network.InitializeServer(4, serverPort, useNAT);
			}
			while (!serverinitialized)
			{
				yield return null;
				if (!(Time.time - initTime <= 100f))
				{
					StartCoroutine_Auto(BackToList());
					yield break;
				}
			}
			if (Network.useProxy)
			{
				Debug.Log(servermsg);
				// The first space-separated token of this message is the address the client stores
				// in serverGUID: the proxy "ip:port" here, or the NetworkPlayer GUID below.
				StartCoroutine_Auto(SendMsg(servermsg + " Server ready from " + username + " to " + invited));
			}
			else
			{
				StartCoroutine_Auto(SendMsg(Network.player.guid + " Server ready from " + username + " to " + invited));
			}
			initTime = Time.time;
			while (!connectedtoserver)
			{
				yield return null;
				if (!(Time.time - initTime <= 120f))
				{
					StartCoroutine_Auto(BackToList());
					yield break;
				}
			}
			// Both sides send their track hash and then wait for the other's. The track itself is
			// sent only when the two hashes differ.
			networkView.RPC("SendHash", RPCMode.Others, new object[1] { GUISettingss.track.HashCode });
			while (receivedHash == string.Empty)
			{
				yield return null;
				if (!(Time.time - initTime <= 140f))
				{
					StartCoroutine_Auto(BackToList());
					yield break;
				}
			}
			// The host never loads the race scene itself. It waits for the client's buffered
			// LoadLevel RPC, which moves it out of Settings.
			if (receivedHash == GUISettingss.track.HashCode)
			{
				msgstring = "Same track. Loading Game...";
			}
			else
			{
				msgstring = "Not the same track. Sending Track...";
				networkView.RPC("SendTrack", RPCMode.Others, new object[1] { GUISettingss.track.PrepareTrackStream() });
			}
			while (Application.loadedLevelName == "Settings")
			{
				yield return null;
				if (!(Time.time - initTime <= 240f))
				{
					StartCoroutine_Auto(BackToList());
					yield break;
				}
			}
		}
		else
		{
			server = false;
			endController = false;
			GUISettingss.player2 = username;
			GUISettingss.player1 = opponent;
			while (!serverready)
			{
				yield return null;
				if (!(Time.time - initTime <= 100f))
				{
					StartCoroutine_Auto(BackToList());
					yield break;
				}
			}
			string[] hostip = null;
			// Picks the route to the host. With the same public IP, it tries the local address
			// first and then the public one, with NAT off. With an "N" flag, a serverGUID holding
			// ":" after its first char is read as a proxy "ip:port", otherwise as a punchthrough
			// GUID. With neither, it connects directly to the public IP.
			if (senderpubip == myPubIP)
			{
				useNAT = false;
				hostip = new string[2] { senderlocip, senderpubip };
				Debug.Log("Local network direct conection");
				Network.Connect(hostip, serverPort);
			}
			else if (sendernat)
			{
				if (serverGUID.IndexOf(":") > 0)
				{
					string[] lines = serverGUID.Split(":"[0]);
					string ipadd = lines[0];
					int ipport = UnityBuiltins.parseInt(lines[1]);
					Debug.Log("Proxy connection");
					Network.Connect(ipadd, ipport);
				}
				else
				{
					Debug.Log("NAT Punchthrough connection");
					Network.Connect(serverGUID);
				}
			}
			else
			{
				hostip = new string[1] { senderpubip };
				Debug.Log("Remote direct conection");
				Network.Connect(hostip, serverPort);
			}
			while (!connectedtoserver)
			{
				yield return null;
				if (!(Time.time - initTime <= 120f))
				{
					StartCoroutine_Auto(BackToList());
					yield break;
				}
			}
			networkView.RPC("SendHash", RPCMode.Others, new object[1] { GUISettingss.track.HashCode });
			while (receivedHash == string.Empty)
			{
				yield return null;
				if (!(Time.time - initTime <= 140f))
				{
					StartCoroutine_Auto(BackToList());
					yield break;
				}
			}
			if (receivedHash == GUISettingss.track.HashCode)
			{
				msgstring = "Same track. Loading Game...";
				// AllBuffered makes both peers load the "Game" level, and the client sends it only
				// after the hashes match or the track has arrived.
				networkView.RPC("LoadLevel", RPCMode.AllBuffered, new object[2] { "Game", 1 });
			}
			else
			{
				msgstring = "Not the same track. Waiting for track...";
				while (!trackReceived)
				{
					yield return null;
					if (!(Time.time - initTime <= 200f))
					{
						StartCoroutine_Auto(BackToList());
						yield break;
					}
				}
				msgstring = "Track received. Loading Game...";
				networkView.RPC("LoadLevel", RPCMode.AllBuffered, new object[2] { "Game", 1 });
			}
			while (Application.loadedLevelName == "Settings")
			{
				yield return null;
				if (!(Time.time - initTime <= 240f))
				{
					StartCoroutine_Auto(BackToList());
					yield break;
				}
			}
		}
	}

	/// <summary>
	/// In both branches, connected means the name was already found in the room. The unlocked path
	/// logs in with username and password first. The trial path keeps drawing new "Trial" names
	/// until one is not in use. Only a free name goes on to blab.php.
	/// </summary>
	public virtual IEnumerator Login()
	{
		servermsg = string.Empty;
		serverGUID = string.Empty;
		connectedtoserver = false;
		serverready = false;
		serverinitialized = false;
		status = "available#";
		GUISettingss.disabled = true;
		if (GUIAbout.unlocked)
		{
			WWWForm form = new WWWForm();
			form.AddField("req_username", username);
			form.AddField("req_password", password);
			WWW hs_post = new WWW("https://www.game-host.example/forum/GameLogin.php", form);
			errorstring = "Connecting. Please wait...";
			yield return hs_post;
			if (!string.IsNullOrEmpty(hs_post.error))
			{
				errorstring = "Error: " + hs_post.error;
				GUISettingss.disabled = false;
				loggedin = false;
				StartCoroutine_Auto(FadeMessage());
				yield break;
			}
			if (hs_post.text.IndexOf("NOT AUTHORIZED") > -1)
			{
				errorstring = "Please fill in the correct username and password";
				GUISettingss.disabled = false;
				loggedin = false;
				StartCoroutine_Auto(FadeMessage());
				yield break;
			}
			WWWForm form2 = new WWWForm();
			form2.AddField("ajx_user", 1);
			form2.AddField("ajx_name", "checking#quabeTix");
			form2.AddField("ajx_last", 0);
			form2.AddField("ajx_zone", 0);
			form2.AddField("rnd", 36843315);
			WWW hs_get = new WWW(servername + "aroom.php", form2);
			yield return hs_get;
			connected = false;
			if (!string.IsNullOrEmpty(hs_get.error))
			{
				errorstring = "Error: " + hs_get.error;
				GUISettingss.disabled = false;
				loggedin = false;
				StartCoroutine_Auto(FadeMessage());
				yield break;
			}
			string pubmsg = hs_get.text;
			// The reply is made of "^"-separated fields, and the third one lists entries written
			// as "status#name*...|". With "a^b^available#bob*x|", the appended "|" leaves "|"
			// after the one entry "available#bob", so the loop stops. An empty list leaves only
			// "|" and adds no entries.
			pubmsg = pubmsg.Substring(pubmsg.IndexOf("^") + 1);
			pubmsg = pubmsg.Substring(pubmsg.IndexOf("^") + 1) + "|";
			UnityScript.Lang.Array friends = new UnityScript.Lang.Array(new object[1] { typeof(string) });
			while (pubmsg.Length > 1)
			{
				friends.Push(pubmsg.Substring(0, pubmsg.IndexOf("*")));
				pubmsg = pubmsg.Substring(pubmsg.IndexOf("|") + 1);
			}
			string user;
			if (friends.length > 0)
			{
				int num = 1;
				while (num < friends.length)
				{
					user = friends[num] as string;
					if (user.Substring(user.IndexOf("#") + 1) == username)
					{
						connected = true;
					}
					num++;
				}
			}
			// Requests logout.php with a fixed name after each check. The result of this request
			// is not inspected.
			WWW cleanup = new WWW(servername + "logout.php?name=00001");
			yield return cleanup;
		}
		else
		{
			connected = true;
			while (connected)
			{
				// Random.Range with ints excludes the upper bound, so names run from Trial100 to
				// Trial999.
				username = "Trial" + UnityEngine.Random.Range(100, 1000);
				WWWForm form2 = new WWWForm();
				form2.AddField("ajx_user", 1);
				form2.AddField("ajx_name", "checking#quabeTix");
				form2.AddField("ajx_last", 0);
				form2.AddField("ajx_zone", 0);
				form2.AddField("rnd", 36843315);
				WWW hs_get = new WWW(servername + "aroom.php", form2);
				yield return hs_get;
				connected = false;
				if (!string.IsNullOrEmpty(hs_get.error))
				{
					errorstring = "Error: " + hs_get.error;
					GUISettingss.disabled = false;
					loggedin = false;
					StartCoroutine_Auto(FadeMessage());
					yield break;
				}
				string pubmsg = hs_get.text;
				pubmsg = pubmsg.Substring(pubmsg.IndexOf("^") + 1);
				pubmsg = pubmsg.Substring(pubmsg.IndexOf("^") + 1) + "|";
				UnityScript.Lang.Array friends = new UnityScript.Lang.Array();
				while (pubmsg.Length > 1)
				{
					friends.Push(pubmsg.Substring(0, pubmsg.IndexOf("*")));
					pubmsg = pubmsg.Substring(pubmsg.IndexOf("|") + 1);
				}
				if (friends.length > 0)
				{
					int num = 0;
					while (num < friends.length)
					{
						if ((friends[num] as string).Substring((friends[num] as string).IndexOf("#") + 1) == username)
						{
							connected = true;
						}
						num++;
					}
				}
				WWW cleanup = new WWW(servername + "logout.php?name=00001");
				yield return cleanup;
			}
		}
		if (!connected)
		{
			// The room name is escaped for the URL because it holds "#".
			WWW hs_blab = new WWW(servername + "blab.php?blab_name=" + WWW.EscapeURL(status + username));
			yield return hs_blab;
			if (!string.IsNullOrEmpty(hs_blab.error))
			{
				errorstring = "Error: " + hs_blab.error;
				GUISettingss.disabled = false;
				loggedin = false;
				StartCoroutine_Auto(FadeMessage());
				yield break;
			}
			string longsplit = hs_blab.text;
			string[] array = longsplit.Split("\n"[0]);
			// The user id is taken only when the reply has at least nine lines. Line index 7, for
			// example "ajx_user=parseInt('123');", becomes "123" once both Replace calls strip the
			// wrapper.
			if (array.Length > 8)
			{
				userid = array[7];
				userid = userid.Replace("ajx_user=parseInt('", string.Empty);
				userid = userid.Replace("');", string.Empty);
				loggedin = true;
				errorstring = string.Empty;
				StartCoroutine_Auto(Beacon());
				errorstring = "Showing all connected players. Select and invite or wait to be invited.\nThe online game will start after the invited player accepts the invitation.";
				StartCoroutine_Auto(FadeMessage());
				yield break;
			}
			errorstring = "User already connected. Please wait and try again.";
			GUISettingss.disabled = false;
			loggedin = false;
			StartCoroutine_Auto(FadeMessage());
		}
		else
		{
			errorstring = "User already connected. Please wait and try again.";
			GUISettingss.disabled = false;
			loggedin = false;
			StartCoroutine_Auto(FadeMessage());
		}
	}

	/// <summary>
	/// Starts a new Beam every 12 seconds without waiting for the previous one, so slow replies can
	/// overlap. The loop ends at the first check after loggedin turns false.
	/// </summary>
	public virtual IEnumerator Beacon()
	{
		while (loggedin)
		{
			StartCoroutine_Auto(Beam());
			yield return new WaitForSeconds(12f);
		}
	}

	/// <summary>
	/// The reply is "lastID^chat lines^player entries". The player entries update the friend lists
	/// and the absence counter, and the chat lines drive the invitation handshake.
	/// </summary>
	public virtual IEnumerator Beam()
	{
		WWWForm form = new WWWForm();
		form.AddField("ajx_user", userid);
		form.AddField("ajx_name", status + username);
		form.AddField("ajx_last", lastID);
		form.AddField("ajx_zone", 0);
		form.AddField("rnd", 36843314);
		WWW hs_blab = new WWW(servername + "aroom.php", form);
		yield return hs_blab;
		if (!string.IsNullOrEmpty(hs_blab.error))
		{
			errorstring = "Error: " + hs_blab.error;
			GUISettingss.disabled = false;
			loggedin = false;
			StartCoroutine_Auto(FadeMessage());
			yield break;
		}
		string longsplit = hs_blab.text;
		lastID = longsplit.Substring(0, longsplit.IndexOf("^"));
		longsplit = longsplit.Substring(longsplit.IndexOf("^") + 1);
		string chatLines = longsplit.Substring(0, longsplit.IndexOf("^")) + "|";
		longsplit = longsplit.Substring(longsplit.IndexOf("^") + 1) + "|";
		UnityScript.Lang.Array players = new UnityScript.Lang.Array();
		while (longsplit.Length > 1)
		{
			// Entries whose text contains "quabetix", in any letter case, are left out of the
			// player list.
			if (longsplit.Substring(0, longsplit.IndexOf("*")).ToLower().IndexOf("quabetix") < 0)
			{
				players.Push(longsplit.Substring(0, longsplit.IndexOf("*")));
			}
			longsplit = longsplit.Substring(longsplit.IndexOf("|") + 1);
		}
		bool foundit = false;
		string friend;
		if (players.length > 0)
		{
			// The arrays are replaced only when at least one entry survived the filter, so an
			// empty poll keeps the previous list.
			friendslist = new string[players.length];
			statuslist = new string[players.length];
			for (int j = 0; j < players.length; j++)
			{
				friend = players[j] as string;
				statuslist[j] = friend.Substring(0, friend.IndexOf("#"));
				friendslist[j] = friend.Substring(friend.IndexOf("#") + 1);
				if (friendslist[j] == username)
				{
					statuslist[j] = "me";
				}
				if (invited != string.Empty && invited == friendslist[j])
				{
					foundit = true;
				}
				if (opponent != string.Empty && opponent == friendslist[j])
				{
					foundit = true;
				}
			}
		}
		if (!foundit)
		{
			if (invited != string.Empty)
			{
				disconncounter++;
				if (disconncounter > 3)
				{
					errorstring = invited + " is not online.";
					invited = string.Empty;
					StartCoroutine_Auto(FadeMessage());
				}
			}
			if (opponent != string.Empty)
			{
				disconncounter++;
				if (disconncounter > 3)
				{
					errorstring = opponent + " is not online. Disconnecting...";
					StartCoroutine_Auto(Logout());
					opponent = string.Empty;
					StartCoroutine_Auto(FadeMessage());
				}
			}
		}
		else
		{
			disconncounter = 0;
		}
		// Each chat line reads "time*x#user*message|". For "12:00*x#bob*hello|", time is "12:00",
		// user is "bob" and message is "hello".
		while (chatLines.Length > 1)
		{
			string time = chatLines.Substring(0, chatLines.IndexOf("*"));
			chatLines = chatLines.Substring(chatLines.IndexOf("*") + 1);
			string user = chatLines.Substring(chatLines.IndexOf("#") + 1, chatLines.IndexOf("*") - chatLines.IndexOf("#") - 1);
			chatLines = chatLines.Substring(chatLines.IndexOf("*") + 1);
			string message = chatLines.Substring(0, chatLines.IndexOf("|"));
			chatLines = chatLines.Substring(chatLines.IndexOf("|") + 1);
			// For an invitation, split[1] is the track type index and split[2] is the track list
			// index.
			string[] split = message.Split(" "[0]);
			if (user == opponent && message.IndexOf("Stop Game from " + opponent + " to " + username) > -1)
			{
				errorstring = "Game terminated by " + opponent;
				StartCoroutine_Auto(Logout());
				opponent = string.Empty;
				StartCoroutine_Auto(FadeMessage());
			}
			// The message checks below run one after another on the same line, so a single message
			// can trigger more than one of them.
			if (invited == user && message.IndexOf(protocol + " Invitation denied from " + invited + " to " + username) > -1)
			{
				errorstring = invited + " did not accept your invitation.";
				invited = string.Empty;
				StartCoroutine_Auto(FadeMessage());
			}
			if (invitedby == user && message.IndexOf(protocol + " Invitation cancelled from " + invitedby + " to " + username) > -1)
			{
				errorstring = "Invitation cancelled from " + invitedby;
				invitedby = string.Empty;
				StartCoroutine_Auto(FadeMessage());
			}
			if (invited == user && message.IndexOf(protocol + " Invitation accepted from " + invited + " to " + username) > -1)
			{
				opponent = invited;
				msgstring = "Connecting. Please wait...";
				hidesome = true;
				StartCoroutine_Auto(Gotoplay(1));
			}
			// This check runs before the one for a new invitation, so a clash with our own pending
			// invitation clears invited without accepting the incoming one.
			if (invited == user && message.StartsWith(protocol) && message.IndexOf("invitation to " + username) > -1)
			{
				errorstring = "Simultaneous invitations. Please try again.";
				invited = string.Empty;
				StartCoroutine_Auto(FadeMessage());
			}
			if (invited == string.Empty && invitedby == string.Empty && message.StartsWith(protocol) && message.IndexOf("invitation to " + username) > -1)
			{
				invitedby = user;
				// The layout is "<protocol> <type> <index> invitation to <name> withpublicip <pub>
				// andlocalip <loc> natstatus <flag>". " withpublicip " has 14 chars, " andlocalip
				// " has 12, and " natstatus " plus the one-char flag take the last 12, so
				// finishindex ends the local IP.
				int startindex = message.IndexOf(" withpublicip ", 8) + 14;
				int middleindex = message.IndexOf(" andlocalip ", 8);
				int finishindex = message.Length - 12;
				senderpubip = message.Substring(startindex, middleindex - startindex);
				senderlocip = message.Substring(middleindex + 12, finishindex - (middleindex + 12));
				string nat = message.Substring(message.Length - 1, 1);
				if (nat == "N")
				{
					sendernat = true;
				}
				else
				{
					sendernat = false;
				}
				templistNumber = UnityBuiltins.parseInt(split[1]);
				temptrackNumber = UnityBuiltins.parseInt(split[2]);
				// The track name is filled in only for the "Original" and "Online" types.
				templist = GUISettingss.trackTypes[templistNumber];
				if (templist == "Original")
				{
					temptrack = GUISettingss.trackList[temptrackNumber];
				}
				if (templist == "Online")
				{
					temptrack = GUISettingss.onlineTrackList[temptrackNumber];
				}
				msgstring = "You have been invited to race " + templist + " track " + temptrack + " by " + user + ".\n\nDo you want to accept this invitation?";
			}
			if (invited == user && message.StartsWith(protocol) && message.IndexOf("invitation to " + username) > -1)
			{
				errorstring = invited + " sent you an invitation to play a different game. Please try again.";
				StartCoroutine_Auto(SendMsg(protocol + " Invitation denied from " + username + " to " + user));
				invited = string.Empty;
				StartCoroutine_Auto(FadeMessage());
			}
			// While another invitation is pending in either direction, an invitation from anyone
			// else is denied automatically.
			if ((invited != user && invited != string.Empty) || (invitedby != user && invitedby != string.Empty))
			{
				if (message.StartsWith(protocol) && message.IndexOf("invitation to " + username) > -1)
				{
					StartCoroutine_Auto(SendMsg(protocol + " Invitation denied from " + username + " to " + user));
				}
			}
			if (!message.StartsWith(protocol) && message.IndexOf("invitation to " + username) > -1)
			{
				// The reply reuses the sender's own three-char prefix, so the sender's matching
				// check can find it.
				StartCoroutine_Auto(SendMsg(message.Substring(0, 3) + " Different protocols from " + username + " to " + user));
				if (invited == string.Empty && invitedby == string.Empty)
				{
					errorstring = user + " sent you an invitation from a different game version. Please make sure you have the latest version installed.";
					StartCoroutine_Auto(FadeMessage());
				}
			}
			if (invited == user && message.IndexOf("Different protocols from " + invited + " to " + username) > -1)
			{
				errorstring = "Game versions are incompatible. Please make sure you have the latest game version installed.";
				invited = string.Empty;
				StartCoroutine_Auto(FadeMessage());
			}
			if (user == "quabeTix controller" && message.IndexOf("Unallowed game version " + username) > -1)
			{
				errorstring = "You are now disconnected from the game server - Error 401";
				invited = string.Empty;
				invitedby = string.Empty;
				StartCoroutine_Auto(FadeMessage());
				StartCoroutine_Auto(Logout());
				opponent = string.Empty;
			}
			// The host announces its address as the first token, which the client later connects
			// to.
			if (invitedby == user && message.IndexOf("Server ready from " + invitedby + " to " + username) > -1)
			{
				serverGUID = split[0];
				Debug.Log("Server Ready " + serverGUID);
				serverready = true;
			}
		}
	}

	/// <summary>
	/// Refuses the entry for the player themselves and entries whose status is "playing". Otherwise
	/// it sends the invitation that Beam parses on the other side and records invited, so replies
	/// can be matched to it.
	/// </summary>
	public virtual void Invite()
	{
		errorstring = string.Empty;
		if (friendslist[selectfriend] == username || statuslist[selectfriend] == "playing")
		{
			if (friendslist[selectfriend] == username)
			{
				errorstring = "You cannot invite yourself. Please invite another player";
			}
			if (statuslist[selectfriend] == "playing")
			{
				errorstring = "This player is playing already. Please invite another player";
			}
			StartCoroutine_Auto(FadeMessage());
		}
		else
		{
			string nat = "D";
			if (useNAT)
			{
				nat = "N";
			}
			StartCoroutine_Auto(SendMsg(protocol + " " + GUISettingss.trackType + " " + GUISettingss.listIndex + " invitation to " + friendslist[selectfriend] + " withpublicip " + myPubIP + " andlocalip " + myLocIP + " natstatus " + nat));
			invited = friendslist[selectfriend];
			msgstring = "Waiting for a response from " + invited + ".";
		}
	}

	/// <summary>
	/// Posts the same fields as a Beam poll, plus ajx_line, which carries the message text.
	/// </summary>
	public virtual IEnumerator SendMsg(string msg)
	{
		WWWForm form = new WWWForm();
		form.AddField("ajx_user", userid);
		form.AddField("ajx_name", status + username);
		form.AddField("ajx_last", lastID);
		form.AddField("ajx_zone", 0);
		form.AddField("rnd", 36843314);
		form.AddField("ajx_line", msg);
		form.AddField("ajx_lbiu", "000");
		form.AddField("ajx_lclr", 0);
		WWW hs_send = new WWW(servername + "aroom.php", form);
		yield return hs_send;
		if (!string.IsNullOrEmpty(hs_send.error))
		{
			errorstring = "Error: " + hs_send.error;
			StartCoroutine_Auto(FadeMessage());
		}
	}

	/// <summary>
	/// A failed logout request is only printed. The local session state is cleared either way.
	/// </summary>
	public virtual IEnumerator Logout()
	{
		WWW hs_out = new WWW(servername + "logout.php?name=" + userid);
		yield return hs_out;
		if (!string.IsNullOrEmpty(hs_out.error))
		{
			print("Error: " + hs_out.error);
		}
		GUISettingss.disabled = false;
		loggedin = false;
		hidesome = false;
		invited = string.Empty;
		invitedby = string.Empty;
		opponent = string.Empty;
		// Only inside the Game scene does it also end the race, drop the connection and destroy
		// the object with that name.
		if (Application.loadedLevelName == "Game")
		{
			GUINavegation.gamestate = "FINISHED";
			Network.Disconnect();
			UnityEngine.Object.Destroy(GameObject.Find("Moto_TRS(Clone)2"));
		}
	}

	/// <summary>
	/// Each call clears whatever message is shown when its own 18 seconds end, even one that a
	/// later step set.
	/// </summary>
	public virtual IEnumerator FadeMessage()
	{
		yield return new WaitForSeconds(18f);
		errorstring = string.Empty;
	}

	/// <summary>
	/// Starts with NAT turned on only for a private address, then lets the connection tester
	/// decide. TestConnection(true) forces a fresh test, and the loop polls once per frame until
	/// the result is determined.
	/// </summary>
	public virtual IEnumerator MyNetworkTest()
	{
		usePRX = false;
		if (Network.HavePublicAddress())
		{
			useNAT = false;
			Debug.Log("This machine has a public IP address");
		}
		else
		{
			Debug.Log("This machine has a private IP address");
			useNAT = true;
		}
		ConnectionTesterStatus natCapable = Network.TestConnection(true);
		while (natCapable == ConnectionTesterStatus.Undetermined)
		{
			natCapable = Network.TestConnection();
			yield return null;
		}
		bool hastoreturn = false;
		switch (natCapable)
		{
		case ConnectionTesterStatus.Error:
			connectionError = "Problem determining NAT capabilities. Please try again.";
			break;
		case ConnectionTesterStatus.LimitedNATPunchthroughPortRestricted:
			errorstring = "Some of your invitations will not work, but you can be invited. If you experience difficulties when playing, please enable port \nforwarding on your router/modem (port " + serverPort + ") to your computer.";
			usePRX = true;
			GUISettingss.activateProxyUse = true;
			useNAT = true;
			break;
		case ConnectionTesterStatus.LimitedNATPunchthroughSymmetric:
			errorstring = "If you experience difficulties when playing, please enable port \nforwarding on your router/modem (port " + serverPort + ") to your computer.";
			usePRX = true;
			GUISettingss.activateProxyUse = true;
			useNAT = true;
			break;
		case ConnectionTesterStatus.NATpunchthroughFullCone:
			useNAT = true;
			break;
		case ConnectionTesterStatus.NATpunchthroughAddressRestrictedCone:
			useNAT = true;
			break;
		case ConnectionTesterStatus.PublicIPIsConnectable:
			useNAT = false;
			break;
		case ConnectionTesterStatus.PublicIPPortBlocked:
			useNAT = false;
			// A blocked public port hands over to PublicIPTest, which sets doneTesting itself, so
			// this coroutine returns without setting it.
			StartCoroutine_Auto(PublicIPTest());
			hastoreturn = true;
			break;
		case ConnectionTesterStatus.PublicIPNoServerStarted:
			useNAT = false;
			break;
		}
		Debug.Log("Conneciton test result: " + natCapable.ToString());
		if (hastoreturn)
		{
			yield break;
		}
		doneTesting = true;
	}

	/// <summary>
	/// Retries reachability with TestConnectionNAT. Here a blocked port or a server that did not
	/// start becomes a fatal connectionError, while limited punchthrough switches on both NAT and
	/// the proxy.
	/// </summary>
	public virtual IEnumerator PublicIPTest()
	{
		Debug.Log("Testing if firewall can be circumnvented.");
		ConnectionTesterStatus natCapableB = Network.TestConnectionNAT();
		while (natCapableB == ConnectionTesterStatus.Undetermined)
		{
			natCapableB = Network.TestConnection();
			yield return null;
		}
		switch (natCapableB)
		{
		case ConnectionTesterStatus.Error:
			connectionError = "Problem determining NAT capabilities. Please try again.";
			break;
		case ConnectionTesterStatus.LimitedNATPunchthroughPortRestricted:
			errorstring = "If you experience difficulties when playing, please enable port \nforwarding on your router/modem (port " + serverPort + ") to your computer.";
			useNAT = true;
			usePRX = true;
			GUISettingss.activateProxyUse = true;
			break;
		case ConnectionTesterStatus.LimitedNATPunchthroughSymmetric:
			errorstring = "If you experience difficulties when playing, please enable port \nforwarding on your router/modem (port " + serverPort + ") to your computer.";
			useNAT = true;
			usePRX = true;
			GUISettingss.activateProxyUse = true;
			break;
		case ConnectionTesterStatus.NATpunchthroughFullCone:
			useNAT = true;
			break;
		case ConnectionTesterStatus.NATpunchthroughAddressRestrictedCone:
			useNAT = true;
			break;
		case ConnectionTesterStatus.PublicIPIsConnectable:
			useNAT = false;
			break;
		case ConnectionTesterStatus.PublicIPPortBlocked:
			connectionError = "Non-connectable public IP address. Please unblock port " + serverPort + " on your router/firewall.";
			useNAT = false;
			break;
		case ConnectionTesterStatus.PublicIPNoServerStarted:
			connectionError = "Local server not initialized. Servers may be down, please try again later.";
			useNAT = false;
			break;
		}
		Debug.Log("Conneciton test result: " + natCapableB.ToString());
		doneTesting = true;
	}

	public virtual void OnFailedToConnectToMasterServer(NetworkConnectionError info)
	{
		Debug.Log(info);
	}

	public virtual void OnFailedToConnect(NetworkConnectionError info)
	{
		Debug.Log(info);
	}

	/// <summary>
	/// SendBirth, SendDeath and SendReady each send an RPC with no arguments to the other peer
	/// only.
	/// </summary>
	public virtual void SendBirth()
	{
		networkView.RPC("OpponentBorn", RPCMode.Others, new object[0]);
	}

	public virtual void SendDeath()
	{
		networkView.RPC("OpponentDied", RPCMode.Others, new object[0]);
	}

	public virtual void SendReady()
	{
		networkView.RPC("OpponentReady", RPCMode.Others, new object[0]);
	}

	/// <summary>
	/// Buffered to every peer, this one included, with the current track list index.
	/// </summary>
	public virtual void GatewayToNext()
	{
		networkView.RPC("GoToNext", RPCMode.AllBuffered, new object[1] { GUISettingss.listIndex });
	}

	/// <summary>
	/// Repeats the hash exchange before the next race. Each side allows 60 s for the hash and the
	/// client 120 s for a track, both counted from the start, and a timeout logs out instead of
	/// returning to the list. Only the client sends LoadGame.
	/// </summary>
	public virtual IEnumerator GoToNextGame()
	{
		GameGUI.showEndButtons = false;
		trackReceived = false;
		float initTime = Time.time;
		GUINavegation.gamestate = "RESTARTONLINE";
		if (server)
		{
			networkView.RPC("SendHash", RPCMode.Others, new object[1] { GUISettingss.track.HashCode });
			while (receivedHash == string.Empty)
			{
				yield return null;
				if (!(Time.time - initTime <= 60f))
				{
					StartCoroutine_Auto(Logout());
					yield break;
				}
			}
			if (receivedHash == GUISettingss.track.HashCode)
			{
				msgstring = "Same track. \n\nLoading Game...";
			}
			else
			{
				msgstring = "Not the same track. \n\nSending Track...";
				networkView.RPC("SendTrack", RPCMode.Others, new object[1] { GUISettingss.track.PrepareTrackStream() });
			}
		}
		else
		{
			networkView.RPC("SendHash", RPCMode.Others, new object[1] { GUISettingss.track.HashCode });
			while (receivedHash == string.Empty)
			{
				yield return null;
				if (!(Time.time - initTime <= 60f))
				{
					StartCoroutine_Auto(Logout());
					yield break;
				}
			}
			if (receivedHash == GUISettingss.track.HashCode)
			{
				msgstring = "Same track. \n\nLoading Game...";
				networkView.RPC("LoadGame", RPCMode.AllBuffered, new object[1] { lastLevelPrefix + 1 });
			}
			else
			{
				msgstring = "Not the same track. \n\nWaiting for track...";
				while (!trackReceived)
				{
					yield return null;
					if (!(Time.time - initTime <= 120f))
					{
						StartCoroutine_Auto(Logout());
						yield break;
					}
				}
				msgstring = "Track received. \n\nLoading Game...";
				networkView.RPC("LoadGame", RPCMode.AllBuffered, new object[1] { lastLevelPrefix + 1 });
			}
		}
	}

	public virtual void Main()
	{
	}
}
