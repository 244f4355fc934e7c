/*
 * Registers this object's transform with the recorder, along with its type name and the detach and
 * respawn options, but only when the loaded scene is Game.
 */
using UnityEngine;

public class ObjectRecorder : MonoBehaviour {

	public bool detachFromParent;
	public bool canRespawn;
	
	private Rigidbody myRigidbody;
	private bool isInGame;
	private Transform myTransform;

	// Use this for initialization
	public virtual void Start () {
		myRigidbody=rigidbody;
		myTransform=transform;
		isInGame=Application.loadedLevelName.Equals("Game");
		if (isInGame) Recorder.Instance.RegisterRecordedObject(myTransform, this.GetType().ToString(), detachFromParent, canRespawn);
	}
}
