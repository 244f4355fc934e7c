/*
 * Chooses which of two collider sets is active for the current track. Both sets are disabled
 * first. Original tracks, and other non-custom tracks whose name starts with a number below
 * numLimitOnline, get the old set. Custom tracks, and the remaining non-custom tracks, get the new
 * set.
 */
using UnityEngine;

[System.Serializable]
public class ColliderSwitcher : MonoBehaviour
{
	public GameObject colliderOld;
	public GameObject colliderNew;
	public string childGenName;
	public int numLimitOnline;

	private int i;

	public virtual void  Start()
	{
		ChangeChildren(colliderOld.transform, false);
		ChangeChildren(colliderNew.transform, false);

		if (GUISettingss.trackType != Track.CUSTOM_TYPE)
		{
			if (GUISettingss.trackType == Track.ORIGINAL_TYPE)
				ChangeChildren(colliderOld.transform, true);
			else
			{
				// If the first word of the track name is not a number, int.Parse throws, the
				// exception is swallowed, and both sets stay off.
				var nameParts = GUISettingss.trackName.Split(' ');
				try
				{
					var trackNumber = int.Parse(nameParts[0]);
					if (trackNumber < numLimitOnline)
						ChangeChildren(colliderOld.transform, true);
					else
						ChangeChildren(colliderNew.transform, true);
				} catch (System.Exception)
				{}
			}
		} else
			ChangeChildren(colliderNew.transform, true);
	}

	public virtual void ChangeChildren(Transform trs, bool val)
	{
		trs.gameObject.active = val;
		// Children must be named childGenName followed by 1 through childCount, since each one is
		// looked up by that name.
		for (i=1; i<=trs.childCount; i++)
				trs.Find(childGenName + i).gameObject.active = val;
	}
}
