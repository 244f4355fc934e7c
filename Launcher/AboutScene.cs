using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// About: the licence screen (GUIAbout), the navigation bar, and the ad banner seen by the main
	/// camera. The banner's middle is at screen (640, 192) (y up) on the 1280x800 screen; a click
	/// there reaches AdLoader.OnMouseDown.
	/// </summary>
	public static void About()
	{
		GameObject gui = new GameObject("GUI");
		GUINavegation nav = Art.Blanks(gui.AddComponent<GUINavegation>());
		gui.AddComponent<GUIAbout>().skinrest = Art.Skin("skinrest");

		GameObject ad = new GameObject("Ad");
		ad.transform.position = new Vector3(0f, -3f, 0f);
		ad.transform.localScale = new Vector3(6f, 1.5f, 0.1f);
		ad.AddComponent<MeshRenderer>().sharedMaterials = new[] { Art.Material("AdFrame"), Art.Material("AdImage") };
		ad.AddComponent<BoxCollider>();
		ad.AddComponent<AdLoader>();

		GameObject cam = new GameObject("Main Camera", typeof(Camera), typeof(AudioListener));
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0f, 0f, -10f);
	}
}
