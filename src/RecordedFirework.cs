using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One firework shot: time since the recording started, which firework and where.
/// </summary>
public class FireworkData
{
	public float timefr;
	public sbyte index;
	public Vector3 pos;

	public FireworkData(float timefr, sbyte index, Vector3 pos)
	{
		this.timefr = timefr;
		this.index = index;
		this.pos = pos;
	}
}

/// <summary>
/// On "Fireworks": keeps when and where each firework went off, and sets firework index off at its
/// place again when a replay reaches its time.
/// </summary>
[System.Serializable]
public class RecordedFirework : MonoBehaviour
{
	public GameObject[] fireworks;

	private List<FireworkData> framesData = new List<FireworkData>();
	private List<GameObject> spawned = new List<GameObject>();
	private int latestFrame;

	public void RecordData(sbyte index, Vector3 pos)
	{
		framesData.Add(new FireworkData(Time.time - Recorder.Instance.StartTime, index, pos));
	}

	public void Update()
	{
		if (Recorder.Instance.IsRestart)
		{
			framesData.Clear();
			ClearSpawned();
		}
		else if (Recorder.Instance.IsPause)
		{
			return;
		}
		else if (Recorder.Instance.IsStopping)
		{
			ClearSpawned();
		}
		else if (Recorder.Instance.IsPlayback)
		{
			PlayFrameData(Time.time - Recorder.Instance.StartTime);
		}
	}

	private void PlayFrameData(float timefr)
	{
		if (framesData.Count > latestFrame && timefr >= framesData[latestFrame].timefr)
		{
			spawned.Add(Instantiate(fireworks[framesData[latestFrame].index], framesData[latestFrame].pos, Quaternion.identity) as GameObject);
			latestFrame++;
		}
	}

	private void ClearSpawned()
	{
		latestFrame = 0;
		foreach (GameObject firework in spawned)
			Destroy(firework);
		spawned.Clear();
	}
}
