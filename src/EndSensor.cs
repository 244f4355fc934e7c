using UnityEngine;

/// <summary>
/// The finish trigger: the first rider through it ends the run and is the winner (1 or 2).
/// </summary>
[System.Serializable]
public class EndSensor : MonoBehaviour
{
	[System.NonSerialized]
	public static int winner;

	public virtual void OnTriggerEnter(Collider other)
	{
		if (GUISettingss.isEndReached || GUISettingss.isOnReplay)
			return;
		// The riders are told apart by the root of the bike, as the checkpoints do.
		string root = other.transform.root.name;
		if (root.Contains("Moto2") && !GUISettingss.isPilot2Crashed)
			winner = 2;
		else if (root.Contains("Moto(Clone)") && !GUISettingss.isPilotCrashed)
			winner = 1;
		else
			return;
		GUISettingss.isEndReached = true;
	}
}
