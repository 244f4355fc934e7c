using UnityEngine;
using System.Collections;

/// <summary>
/// On "Manager" in the Game scene: builds the level from the chosen track and runs it.
/// </summary>
[System.Serializable]
public class LevelControl : MonoBehaviour
{
	public virtual IEnumerator RestartLevel()
	{
		yield break;
	}

	public virtual IEnumerator PrepareForReplay()
	{
		yield break;
	}
}
