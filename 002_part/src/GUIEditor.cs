using UnityEngine;

/// <summary>
/// The track editor's GUI.
/// </summary>
[System.Serializable]
public class GUIEditor : MonoBehaviour
{
	// The control the pad has the focus on; negative for none.
	[System.NonSerialized]
	public static int focus = -1;
	// How many obstacle buttons there are.
	[System.NonSerialized]
	public static int objLen;
}
