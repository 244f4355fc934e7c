using UnityEngine;

/// <summary>
/// Records when and where each firework went off, and fires them again in a replay.
/// </summary>
[System.Serializable]
public class RecordedFirework : MonoBehaviour
{
	public void RecordData(sbyte index, Vector3 pos)
	{
	}
}
