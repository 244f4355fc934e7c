/*
 * Marks a checkpoint as touched when a bike enters its trigger: it swaps the renderer's texture,
 * plays a sound and, in the Game level, stores its position, rotation and name in GUISettingss.
 * state tracks the first rider and state2 tracks the second rider in gameMode 2. The texture
 * returns to offTexture only when both of them are clear. Update clears these flags between runs,
 * and during replay it lights the checkpoint once the replay clock reaches touchTime.
 */
using UnityEngine;

[System.Serializable]
public class Checkpoint : MonoBehaviour
{
	public Texture2D offTexture;
	public Texture2D onTexture;
	public Renderer obstacleRenderer;
	public AudioClip checkSound;
	
	private Transform myTransform;
	private AudioSource myAudio;
	/// <summary>
	/// Seconds after the recorder's StartTime at which the first rider touched this checkpoint;
	/// replay compares its clock with this value.
	/// </summary>
	private float touchTime = -10.0f;
	private bool isInGame;
	private bool wasActivated;
	private int state;
	private int state2;
	private int i;
	
	public virtual void  Start ()
	{
		isInGame = Application.loadedLevelName == "Game";
		myTransform = transform;
		myAudio = audio;
		state = 0;
		state2 = 0;
	}
	
	public virtual void  Update ()
	{
		if (GUISettingss.isOnReplay)
		{
			// Rewinding the replay to before touchTime turns the checkpoint back off.
			if (state != 0)
				if (Time.time - Recorder.Instance.StartTime < touchTime)
			{
				state = 0;
				obstacleRenderer.material.mainTexture = offTexture;
			}
			
			
			// A replay restart clears the touch and sets touchTime to -1.
			if (Recorder.Instance.IsRestart)
			{
				state = 0;
				obstacleRenderer.material.mainTexture = offTexture;
				touchTime = -1.0f;
			}
			
			if (Recorder.Instance.IsPause)
				return;
		
			if (state == 0)
				if (Recorder.Instance.IsPlayback)
			{
				// When the playback clock reaches touchTime, the touch is replayed with texture
				// and sound; state = 1 stops it repeating.
				if (Time.time - Recorder.Instance.StartTime >= touchTime)
				{
					state = 1;
		            obstacleRenderer.material.mainTexture = onTexture;
		            myAudio.PlayOneShot(checkSound, GUISettingss.volumeFX);
				}
			}
		} else
		{
			// Between runs outside the Game level, the first rider's touch is always cleared. In
			// the Game level, only checkpoints missing from the saved checkpoints list are reset,
			// so earlier progress stays lit.
			if (!GUISettingss.isPlayStarted && GUISettingss.canPlay)
			{
				if (!isInGame)
				{
					if (state != 0)
					{
						state = 0;
						if (state2 == 0)
							obstacleRenderer.material.mainTexture = offTexture;
					}
				} else
				{
					//makes checkpoints blank if they weren't activated
					wasActivated = false;
					// A linear scan compares each saved name with this checkpoint's object name.
					for (i=0; i<GUISettingss.checkpoints.length; i++)
						if ((GUISettingss.checkpoints[i] as string).Equals(myTransform.name))
					{
						wasActivated = true;
						break;
					}
					
					// change back texture for non touched checkpoints
					if (!wasActivated)
						if (state != 0)
					{
						state = 0;
						if (state2 == 0)
							obstacleRenderer.material.mainTexture = offTexture;
						touchTime = -1.0f;
					}
				}
			} else if (GUISettingss.gameMode == 2)
					if (!(GUISettingss.isPlayStarted2) && (GUISettingss.canPlay))
						if (state2 != 0)
			{
				// In gameMode 2 the second rider's touch is cleared while that rider's run has not
				// started; the texture is reset only if the first rider's touch is clear too.
				state2 = 0;
				if (state == 0)
					obstacleRenderer.material.mainTexture = offTexture;
			}
		}
	}
	
	public virtual void  OnTriggerEnter ( Collider  other   )
	{
		// In gameMode 2 the root object's name picks the rider: Moto2 counts for the second rider
		// and Moto(Clone) for the first. Each touch counts once, and only while that rider has not
		// crashed and the end is not reached.
		if (GUISettingss.gameMode == 2)
		{
			var root = other.transform.root;
			if (root.name.Contains("Moto2") && state2 == 0 && !GUISettingss.isPilot2Crashed && !GUISettingss.isEndReached)
			{
				state2 = 1;
				obstacleRenderer.material.mainTexture = onTexture;
				myAudio.PlayOneShot(checkSound, GUISettingss.volumeFX);
				
				if (isInGame)
				{
					GUISettingss.checkpoint2 = myTransform.position;
					GUISettingss.checkpointR2 = myTransform.rotation;
					GUISettingss.checkpoints2.Add(myTransform.name);
				}
					
				Debug.Log("Moto 2");
			} else if (root.name.Contains("Moto(Clone)") && state == 0 && !GUISettingss.isPilotCrashed && !GUISettingss.isEndReached)
			{
				state = 1;
				obstacleRenderer.material.mainTexture = onTexture;
				myAudio.PlayOneShot(checkSound, GUISettingss.volumeFX);
				
				if (isInGame)
				{
					GUISettingss.checkpoint = myTransform.position;
					GUISettingss.checkpointR = myTransform.rotation;
					GUISettingss.checkpoints.Add(myTransform.name);
				}
					
				Debug.Log("Moto 1");
			}
			return;
		}
		
		if (other.gameObject.name.Contains("Moto") && state == 0 && !GUISettingss.isPilotCrashed && !GUISettingss.isEndReached)
		{
			state = 1;
			obstacleRenderer.material.mainTexture = onTexture;
			myAudio.PlayOneShot(checkSound, GUISettingss.volumeFX);
			
			if (isInGame)
			{
				GUISettingss.checkpoint = myTransform.position;
				GUISettingss.checkpointR = myTransform.rotation;
				GUISettingss.checkpoints.Add(myTransform.name);
				// The gameMode 2 branch above never sets touchTime; only this path stores it for
				// replay.
				touchTime = Time.time - Recorder.Instance.StartTime;
			}
		}
	}
}
