/*
 * Runs gas emitters and their sound only while play is under way, and affects a rider when a
 * collider whose name contains CABEZA enters the gas. Killer gas sends PlayCough, then DieFromGas
 * two seconds later. Other gas sends PlayCough2, sets PilotHead's paralysis flag after two
 * seconds, and clears it 21 seconds after that.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class GasControl : MonoBehaviour
{
	public ParticleEmitter[] gasEmiters;
	public bool isKillerGas = true;
	
	private AudioSource myAudio;

	private int i;
	/// <summary>
	/// Mirrors the emitters' current state, so Update switches them only when isPlayStarted
	/// changes.
	/// </summary>
	private bool canEmit = true;

	public virtual void  Start ()
	{
		myAudio = audio;
		myAudio.volume = GUISettingss.volumeFX;
	}

	public virtual void  Update ()
	{
		myAudio.volume = GUISettingss.volumeFX;
		if (!GUISettingss.isPlayStarted)
		{
			#region if play ended and canEmit is still true
			if (canEmit)
			{
				canEmit = false;
                for (i = 0; i < gasEmiters.Length; i++)
                    gasEmiters[i].emit = false;
                myAudio.Stop();
			}
			#endregion
		} else
		{
			#region if play has begun but canEmit is still false
			if (canEmit == false)
			{
				canEmit = true;
                for (i = 0; i < gasEmiters.Length; i++)
                    gasEmiters[i].emit = true;
                myAudio.volume = GUISettingss.volumeFX;
                myAudio.Play();
			}
			#endregion
		}
	}
	
	public virtual void  OnTriggerEnter ( Collider  other   )
	{
		if (other.gameObject.name.Contains("CABEZA"))
			if(isKillerGas)
				StartCoroutine(KillRider(other.gameObject));
			else
				StartCoroutine(ParalizeRider(other.gameObject));
	}

	public virtual IEnumerator KillRider(GameObject go)
	{
		// The object may be destroyed during the wait, so it is checked before each message.
		if (go)
			go.SendMessage("PlayCough");
		yield return new WaitForSeconds(2);
		if (go)
			go.SendMessage("DieFromGas");
	}

	public virtual IEnumerator ParalizeRider(GameObject go)
	{
		PilotHead pilotHead = (go.GetComponent(typeof(PilotHead)) as PilotHead);
		// Once the flag is set, further entries do nothing until it clears.
		if (pilotHead.isParalized == false)
		{
			if (go)
				go.SendMessage("PlayCough2");
			yield return new WaitForSeconds(2);
			pilotHead.isParalized = true;
			yield return new WaitForSeconds(21);
			if (go)
				go.SendMessage("PlayCough2");
			pilotHead.isParalized = false;
		}
	}
}
