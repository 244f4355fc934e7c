/*
 * Makes a track element explode during play when something outside layer 10 hits it, and restores
 * the element between runs. A live hit sets the explosion power from the hitter's layer and marks
 * a nearby rider crashed. DetonateMe then fires the Detonator, plays the sound and hides the
 * element. In replay the collider is a trigger, and DetonateMeReplay re-creates the explosion.
 * Outside multiplayer, Update undoes the detonation whenever play has not started.
 */
using UnityEngine;

[System.Serializable]
public class ElementDetonator : MonoBehaviour
{
	public AudioClip sndExplosion;
	public Renderer[] otherRenderers;
	
	private bool hasDetonated = false;
	private Collider[] nearColliders;
	private int colLayer;
	private DetonatorForce detForce;
	private Collider iterCollider;
	private AudioSource myAudio;
	private Rigidbody myRigidbody;
	private bool imInReplay;
	/// <summary>
	/// Whether otherRenderers are shown when the element is reset; Start sets it true if any of
	/// them is enabled at load.
	/// </summary>
	private bool wereEnabled;
	private bool isIngame;
	TrackElementControl parentControl;

	int j;

	public virtual void  Start ()
	{
		myRigidbody = rigidbody;
		detForce = GetComponent(typeof(DetonatorForce)) as DetonatorForce;
		parentControl = transform.parent.gameObject.GetComponent(typeof(TrackElementControl)) as TrackElementControl;
		myAudio = audio;
		
		wereEnabled = false;
		isIngame = Application.loadedLevelName.Equals("Game");
		for (j=0; j<otherRenderers.Length; j++)
		{
			if (otherRenderers[j] != null && otherRenderers[j].enabled)
			{
				wereEnabled = true;
				break;
			}
		}
	}
	
	public virtual void Update ()
	{

		// The reset runs when play has not started, or during a replay before this element has
		// replayed its explosion; it restores layer 11 and visibility.
		if (!GUISettingss.multiplayer)
			if (!GUISettingss.isPlayStarted || (GUISettingss.isOnReplay && !imInReplay))
		{
			hasDetonated = false;
			gameObject.layer = 11;
			gameObject.renderer.enabled = true;
			// Outside the Game level, non-dynamic elements show otherRenderers only when
			// kinematic; dynamic elements always hide them; in the Game level, non-dynamic
			// elements keep the current value.
			if (!isIngame && !parentControl.isDynamic)
			{
				if (myRigidbody.isKinematic && !wereEnabled)
					wereEnabled = true;
				else if (!myRigidbody.isKinematic && wereEnabled)
					wereEnabled = false;
			} else
				if (parentControl.isDynamic)
					if (wereEnabled)
						wereEnabled = false;
			
			for (j=0; j<otherRenderers.Length; j++)
				if (otherRenderers[j] != null)
				otherRenderers[j].enabled = wereEnabled;
			
			// In replay the collider is a trigger, so the replayed bike reaches OnTriggerEnter
			// instead of colliding.
			collider.isTrigger = GUISettingss.isOnReplay;
			return;
		}
		
		// When the replay stops, imInReplay is cleared so that the next reset restores the
		// element.
		if (GUISettingss.isOnReplay)
			if (Recorder.Instance.IsStopping)
				if (imInReplay)
				imInReplay = false;
		
		// During play, non-dynamic elements are triggers and dynamic ones are solid colliders.
		collider.isTrigger = !(transform.parent.gameObject.GetComponent(typeof(TrackElementControl)) as TrackElementControl).isDynamic;
	}
	
	public virtual void  OnCollisionEnter ( Collision  collision  )
	{
		if (!GUISettingss.isPlayStarted)
			return;
		
		if (!hasDetonated)
		if (collision.gameObject.layer != 10)
		{
			// Hits from layer 9 use power 200; everything else uses 1500.
			if (collision.gameObject.layer == 9)
				detForce.power = 200;
			else
				detForce.power = 1500;
			
			// Only the first collider named CADERA within 200 units is considered; its parent's
			// RiderAnimControl is set to crashed.
			nearColliders = Physics.OverlapSphere(transform.position, 200);

			foreach (Collider iterCollider in nearColliders)
					if (iterCollider.name == "CADERA")
				{
					if ((iterCollider.transform.parent.gameObject.GetComponent(typeof(RiderAnimControl)) as RiderAnimControl).isCrashed == false)
						(iterCollider.transform.parent.gameObject.GetComponent(typeof(RiderAnimControl)) as RiderAnimControl).isCrashed = true;
					break;
				}
			
			DetonateMe();
		}
	}
	
	public virtual void  OnTriggerEnter ( Collider  collider   )
	{
		if (!GUISettingss.isPlayStarted)
			if (!GUISettingss.isOnReplay)
				return;
			
		// In replay the explosion is re-created without the crash check; imInReplay then blocks
		// Update's reset until the replay stops.
		if (!hasDetonated && GUISettingss.isOnReplay && collider.gameObject.layer != 10)
		{
			hasDetonated = true;
			imInReplay = true;
			DetonateMeReplay();
		} else
		if (!hasDetonated && collider.gameObject.layer != 10)
		{
			if (collider.gameObject.layer == 9)
				detForce.power = 200;
			else
				detForce.power = 1500;
			
			nearColliders = Physics.OverlapSphere(transform.position, 200);

			foreach (Collider iterCollider in nearColliders)
					if (iterCollider.name == "CADERA")
				{
					if ((iterCollider.transform.parent.gameObject.GetComponent(typeof(RiderAnimControl)) as RiderAnimControl).isCrashed == false)
						(iterCollider.transform.parent.gameObject.GetComponent(typeof(RiderAnimControl)) as RiderAnimControl).isCrashed = true;
					break;
				}
			
			DetonateMe();
		}
	}
	
	public virtual void  DetonateMe ()
	{
		(GetComponent(typeof(Detonator)) as Detonator).Explode();
		// Volume is 0 during a replay whose recorder says not to play sound; otherwise it is the
		// effects volume.
		myAudio.PlayOneShot(sndExplosion, ((GUISettingss.isOnReplay) && !(Recorder.Instance.WillPlaySound)) ? 0 : GUISettingss.volumeFX);
		gameObject.renderer.enabled = false;
		for (j=0; j<otherRenderers.Length; j++)
			if (otherRenderers[j] != null)
				otherRenderers[j].enabled = false;
		gameObject.layer = 8;
		hasDetonated = true;
	}
	
	public virtual void  DetonateMeReplay ()
	{
		(GetComponent(typeof(Detonator)) as Detonator).Explode();
		// The sound plays only when WillPlaySound is true, so the volume expression here yields
		// the effects volume.
		if (Recorder.Instance.WillPlaySound)
			myAudio.PlayOneShot(sndExplosion, ((GUISettingss.isOnReplay) && !(Recorder.Instance.WillPlaySound)) ? 0 : GUISettingss.volumeFX);
		gameObject.renderer.enabled = false;
		for (j=0; j<otherRenderers.Length; j++)
			if (otherRenderers[j] != null)
				otherRenderers[j].enabled = false;
		// Layer 8 and hasDetonated mark the element as spent until Update resets it.
		gameObject.layer = 8;
		hasDetonated = true;
	}
}
