using UnityEngine;

/// <summary>
/// The finish trigger: the first rider through it ends the run and is the winner (1 or 2).
/// </summary>
[System.Serializable]
public class EndSensor : MonoBehaviour
{
	[System.NonSerialized]
	public static int winner;
}
