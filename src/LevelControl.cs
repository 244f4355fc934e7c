using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// On "Manager" in the Game scene: builds the level from the chosen track (terrain, start and end,
/// obstacles), spawns the bikes, lets play start once the camera is ready, respawns a crashed rider
/// at the last checkpoint, and sets the level up again for a restart or a replay.
/// </summary>
[System.Serializable]
public class LevelControl : MonoBehaviour
{
	public GameObject bike;
	public TerrainControl terrainControl;
	// How long a crashed rider lies before the respawn, in game seconds.
	public float respawnDelay = 3f;
	// Height above the track at which a bike is put down.
	public float spawnHeight = 40f;

	private Track track;
	private List<GameObject> placed = new List<GameObject>();
	private GameObject moto;
	private GameObject moto2;
	private bool respawning;
	private bool respawning2;

	public virtual IEnumerator Start()
	{
		ClearPlayFlags();
		if (!LoadTrack())
			yield break;

		GameObject.Find("StartPoint").transform.position = track.trackLine[0];
		GameObject.Find("EndPoint").transform.position = track.trackLine[track.trackLine.Length - 1];
		terrainControl.ActivateTerrain(track.terrainIndex);
		PlaceObstacles();
		ResetCheckpoints();

		// The terrain and the obstacles take their first frame before a bike is put on them.
		yield return null;
		StartPlay();
	}

	/// <summary>The bikes at the start and the play on, recorded.</summary>
	private void StartPlay()
	{
		moto = SpawnBike(1, GUISettingss.checkpoint, GUISettingss.checkpointR);
		if (GUISettingss.multiplayer)
			moto2 = SpawnBike(2, GUISettingss.checkpoint2, GUISettingss.checkpointR2);
		Recorder.Instance.StartRecording();
		GUISettingss.isPlayStarted = true;
		GUISettingss.isPlayStarted2 = GUISettingss.multiplayer;
	}

	private void ClearPlayFlags()
	{
		GUISettingss.isOnReplay = false;
		GUISettingss.isEndReached = false;
		GUISettingss.isPlayStarted = false;
		GUISettingss.isPlayStarted2 = false;
		GUISettingss.canPlay = false;
		GUISettingss.isCameraReady = false;
		GUISettingss.isCameraReady2 = false;
		ClearRiderFlags();
		EndSensor.winner = 0;
	}

	public virtual void Update()
	{
		if (track == null || GUISettingss.isOnReplay)
			return;
		if (GUISettingss.isEndReached && Recorder.Instance.IsRecording)
			Recorder.Instance.StopRecording();
		// The riders get their controls once their camera has flown in.
		if (!GUISettingss.canPlay && GUISettingss.isCameraReady && (!GUISettingss.multiplayer || GUISettingss.isCameraReady2))
			GUISettingss.canPlay = true;
		if (GUISettingss.isPilotCrashed && !respawning && !GUISettingss.isEndReached)
			StartCoroutine(Respawn(1));
		if (GUISettingss.multiplayer && GUISettingss.isPilot2Crashed && !respawning2 && !GUISettingss.isEndReached)
			StartCoroutine(Respawn(2));
	}

	/// <summary>
	/// The track chosen in Settings (GUISettingss.track), or the one named by trackName and
	/// trackType, as the next-track keys and the first start leave it.
	/// </summary>
	private bool LoadTrack()
	{
		string name = GUISettingss.trackName.Replace(" ", "_");
		track = GUISettingss.track;
		if (track == null || track.trackName != name || track.trackLine == null)
		{
			track = new Track(name, GUISettingss.trackType);
			if (!track.LoadTrackInt())
			{
				Debug.Log("The track " + name + " could not be loaded");
				track = null;
				return false;
			}
			GUISettingss.track = track;
		}
		GUISettingss.currentTrackPoints = track.trackLine;
		return true;
	}

	private void PlaceObstacles()
	{
		foreach (GameObject old in placed)
			if (old != null)
				DestroyImmediate(old);
		placed.Clear();
		GameObject[] prefabs = terrainControl.GetTerrainObjects();
		int i = 0;
		foreach (TrackObstacle obstacle in track.obstacles)
		{
			GameObject prefab = System.Array.Find(prefabs, p => p.name == obstacle.name);
			if (prefab == null)
			{
				Debug.Log("No obstacle named " + obstacle.name);
				continue;
			}
			GameObject obj = Instantiate(prefab, new Vector3(obstacle.position[0], obstacle.position[1], obstacle.position[2]),
				Quaternion.Euler(obstacle.rotation[0], obstacle.rotation[1], obstacle.rotation[2])) as GameObject;
			// Each placed obstacle gets its own name, as the checkpoints and the recorder tell them apart by name.
			obj.name = obstacle.name + i++;
			obj.transform.localScale = Vector3.one * obstacle.scale;
			(obj.GetComponent(typeof(TrackElementControl)) as TrackElementControl).isDynamic = obstacle.isDynamic;
			placed.Add(obj);
		}
	}

	private void ResetCheckpoints()
	{
		GUISettingss.checkpoints = new UnityScript.Lang.Array();
		GUISettingss.checkpoints2 = new UnityScript.Lang.Array();
		GUISettingss.checkpoint = track.trackLine[0];
		GUISettingss.checkpoint2 = track.trackLine[0];
		GUISettingss.checkpointR = Quaternion.identity;
		GUISettingss.checkpointR2 = Quaternion.identity;
	}

	private void ClearRiderFlags()
	{
		GUISettingss.isPilotCrashed = false;
		GUISettingss.isPilot2Crashed = false;
		Moto2.frontPopped = Moto2.frontPopped2 = Moto2.rearPopped = Moto2.rearPopped2 = false;
		Moto2.engineOn = Moto2.engineOn2 = true;
	}

	/// <summary>Puts a bike down at a pose: "Moto(Clone)" for player one, "Moto2" with "Rider2" for player two.</summary>
	private GameObject SpawnBike(int player, Vector3 position, Quaternion rotation)
	{
		GameObject newBike = Instantiate(bike, position + Vector3.up * spawnHeight, rotation) as GameObject;
		if (player == 2)
		{
			newBike.name = "Moto2";
			newBike.transform.Find("Rider").name = "Rider2";
			newBike.transform.Find("RiderGH").name = "RiderGH2";
		}
		// In competitive mode each rider has a ghost, on the layer the crashed ghosts take (RiderAnimControl).
		if (GUISettingss.gameMode == 2)
		{
			GameObject ghost = newBike.transform.Find(player == 1 ? "RiderGH" : "RiderGH2").gameObject;
			ghost.SetActive(true);
			Recorder.Instance.SetLayerRecursively(ghost, player == 2 ? 9 : 18);
		}
		(newBike.GetComponent(typeof(Moto2)) as Moto2).playerNumber = player;
		// The crashed bike left on a crash is the male or female one the player chose (Recorder.bikes order).
		RiderAnimControl rider = newBike.GetComponentInChildren(typeof(RiderAnimControl)) as RiderAnimControl;
		int chosen = GUISettingss.bike[player - 1] == 0 ? 0 : 1;
		rider.staticBike = Recorder.Instance.bikes[chosen];
		rider.staticGhostBike = Recorder.Instance.bikes[chosen + 2];
		foreach (HandControl hand in newBike.GetComponentsInChildren(typeof(HandControl)))
			hand.InitScript();
		Recorder.Instance.RegisterRecordedObject(newBike.transform, "Moto2", false, true);
		StartCoroutine(Dress(newBike, player));
		return newBike;
	}

	/// <summary>The player's liveries for the rider and the bike, once their StyleControlPilot has started.</summary>
	private IEnumerator Dress(GameObject newBike, int player)
	{
		yield return null;
		if (newBike == null)
			yield break;
		newBike.transform.Find("TRIAL").gameObject.SendMessage("ChangeStyle", GUISettingss.bikeStyle[player - 1]);
		newBike.transform.Find(player == 1 ? "Rider" : "Rider2").gameObject.SendMessage("ChangeStyle", GUISettingss.riderStyle[player - 1]);
	}

	/// <summary>After a crash: the rider lies for a while, then a new bike comes at the last checkpoint passed.</summary>
	private IEnumerator Respawn(int player)
	{
		if (player == 1) respawning = true; else respawning2 = true;
		yield return new WaitForSeconds(respawnDelay);
		if (GUISettingss.isEndReached || GUISettingss.isOnReplay)
		{
			if (player == 1) respawning = false; else respawning2 = false;
			yield break;
		}
		// One frame without play lets the obstacles and the checkpoints not passed reset.
		if (player == 1) GUISettingss.isPlayStarted = false; else GUISettingss.isPlayStarted2 = false;
		yield return null;
		RemoveCrashed(player);
		if (player == 1)
		{
			Recorder.Instance.KillBike();
			moto = SpawnBike(1, GUISettingss.checkpoint, GUISettingss.checkpointR);
			GUISettingss.isPilotCrashed = false;
			Moto2.frontPopped = Moto2.rearPopped = false;
			GUISettingss.isCameraReady = false;
			GUISettingss.isPlayStarted = true;
			respawning = false;
		}
		else
		{
			Recorder.Instance.KillBike2();
			moto2 = SpawnBike(2, GUISettingss.checkpoint2, GUISettingss.checkpointR2);
			GUISettingss.isPilot2Crashed = false;
			Moto2.frontPopped2 = Moto2.rearPopped2 = false;
			GUISettingss.isCameraReady2 = false;
			GUISettingss.isPlayStarted2 = true;
			respawning2 = false;
		}
		GUISettingss.canPlay = false;
		if (GUIQuabetix.loggedin)
			GUIQuabetix.instance.SendBirth();
	}

	/// <summary>Removes a player's crashed rider, its old bike and the crashed bike left on the track; the rider
	/// and the bike go at once, so that the camera looks for the new ones in this frame.</summary>
	private void RemoveCrashed(int player)
	{
		string suffix = player == 1 ? "" : "2";
		foreach (RiderAnimControl rider in FindObjectsOfType(typeof(RiderAnimControl)))
			if (rider.playerNumber == player && rider.isCrashed)
				DestroyImmediate(rider.gameObject);
		DestroyImmediate(player == 1 ? moto : moto2);
		Destroy(GameObject.Find("Moto_Static(Clone)" + suffix));
		Destroy(GameObject.Find("Moto_StaticGH(Clone)" + suffix));
	}

	public virtual IEnumerator RestartLevel()
	{
		StopAllCoroutines();
		// The crashed bikes a replay put back go; the recorder and the recorded objects see the
		// restart while the replay flag is still up.
		Recorder.Instance.StopPlayBack();
		Recorder.Instance.SetRestart();
		yield return null;
		ClearPlayFlags();
		respawning = respawning2 = false;
		RemoveCrashed(1);
		RemoveCrashed(2);
		yield return null;
		PlaceObstacles();
		ResetCheckpoints();
		yield return null;
		StartPlay();
	}

	public virtual IEnumerator PrepareForReplay()
	{
		StopAllCoroutines();
		respawning = respawning2 = false;
		Recorder.Instance.StopRecording();
		yield break;
	}
}
