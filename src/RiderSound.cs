/*
 * Plays rider bone, pain and cough one-shots on the object's AudioSource at the FX volume. In the
 * Game scene it also reports each clip's index to a RecordedPilotSound that it adds in Start. The
 * indices follow the list built in Start: pain clips first, then the bone clip, then the cough.
 */
using UnityEngine;

[System.Serializable]
public class RiderSound : MonoBehaviour
{
	public AudioClip[] painSounds;
	public AudioClip boneSoundClip;
	public AudioClip coughSound;
	
	/// <summary>
	/// These timestamps are static, so every RiderSound shares them, and the six-second pain gap
	/// spans all riders.
	/// </summary>
	[System.NonSerialized] public static float boneTime;
	[System.NonSerialized] public static float painTime;

	private RecordedPilotSound recorder;
	private int boneCount;
	private int maxBreakBones;
	private AudioSource myAudio;
	private bool hasCoughed;
	private int coughState;
	private bool isInGame;
	private int painIndex;

	public RiderSound() {
	    maxBreakBones = 10;
	}

	public virtual void Start()
	{
		isInGame = Application.loadedLevelName.Equals("Game");
		
		if (isInGame)
		{
			AudioClip[] allClips = new AudioClip[painSounds.Length + 2];
			int i = 0;
			for (i=0; i<painSounds.Length; i++) allClips[i] = painSounds[i];
			allClips[i] = boneSoundClip; allClips[i+1] = coughSound;
			
			recorder = (RecordedPilotSound)gameObject.AddComponent(typeof(RecordedPilotSound));
			recorder.InitScript(allClips, GUISettingss.volumeFX);
		} 
		
		myAudio = audio;
		boneCount = 0;
		
		boneTime = Time.time;
		painTime = Time.time;
	}

	public virtual void PlayPainSound()
	{
		// Bone sounds stop after maxBreakBones (10) per instance, and pain plays at most once
		// every 6 seconds, with a random clip.
		if (boneCount < maxBreakBones) {
			boneTime = Time.time;
			
			myAudio.pitch = Random.Range(0.8f, 1f);
			myAudio.PlayOneShot(boneSoundClip, GUISettingss.volumeFX);
			if (isInGame) recorder.AddFrameData(painSounds.Length);
			boneCount++;
			
			if (Time.time > (painTime + 6))
			{
				painTime = Time.time;
				
				// A pilot[0] value below 2 selects the lower pitch range.
				if (GUISettingss.pilot[0] < 2) myAudio.pitch = Random.Range(0.8f, 0.9f);
				else myAudio.pitch = Random.Range(0.95f, 1.05f);
				
				painIndex = Random.Range(0, painSounds.Length);
				myAudio.PlayOneShot(painSounds[painIndex], GUISettingss.volumeFX);
				if (isInGame) recorder.AddFrameData(painIndex);
			}
		}
	}

	public virtual void PlayCough()
	{
		// Only the first call plays. PlayCough2 has no such guard and picks its pitch from
		// pilot[1] instead of pilot[0].
		if (!hasCoughed)
		{
			hasCoughed = true;
			
			if (GUISettingss.pilot[0] < 2) myAudio.pitch = Random.Range(0.8f, 0.9f);
			else myAudio.pitch = Random.Range(1f, 1.1f);
			
			myAudio.PlayOneShot(coughSound, GUISettingss.volumeFX);
			if (isInGame) recorder.AddFrameData(painSounds.Length + 1);
		}
	}

	public virtual void PlayCough2()
	{
		if (GUISettingss.pilot[1] < 2) myAudio.pitch = Random.Range(0.8f, 0.9f);
		else myAudio.pitch = Random.Range(1f, 1.1f);
		
		myAudio.PlayOneShot(coughSound, GUISettingss.volumeFX);
		
		if (isInGame) recorder.AddFrameData(painSounds.Length + 1);
	}
}
