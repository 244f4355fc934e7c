/*
 * Applies the materials at a style index to child renderers, starting with
 * GUISettingss.riderStyle[0], and destroys itself if styles1 is empty.
 */
using UnityEngine;

[System.Serializable]
public class StyleControlPilot : MonoBehaviour
{
	public Material[] styles1;
	public Material[] styles2;

	public virtual void Start()
	{
		ChangeStyle(GUISettingss.riderStyle[0]);
	}

	public virtual void ChangeStyle(int newStyle)
	{
		if (styles1 == null || styles1.Length == 0)
		{
			Destroy(this);
			return;
		}
		
		Component[] renderers = gameObject.GetComponentsInChildren(typeof(Renderer));
		foreach (Component subModel in renderers)
		{
			// Renderers with any other material count keep their materials.
			if ((subModel as Renderer).materials.Length == 1)
				(subModel as Renderer).material = styles1[newStyle];

			if ((subModel as Renderer).materials.Length == 2)
				(subModel as Renderer).materials = new Material[2]{ styles1[newStyle], styles2[newStyle] };
		}
	}
}
