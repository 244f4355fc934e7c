/*
 * Each frame turns the display to the selected bike and, when that slot's style changes, sends
 * ChangeStyle to every listed model.
 */
using UnityEngine;

public class SpinnerMotos : MonoBehaviour 
{
	/// <summary>
	/// Starting at 10 makes the first frame send the style unless it already equals 10.
	/// </summary>
	private int prevstyle = 10;
	
	public GameObject [] Motos;
	
	public int selector;
	
	
	void Update () 
	{
		
		Vector3 angles = transform.localEulerAngles;
		// A value of 1 gives 180 degrees.
		angles.y = 180*GUISettingss.bike [selector];
		transform.localEulerAngles = angles;
		
		if (prevstyle != GUISettingss.bikeStyle[selector])
		{
			for (var a=0; a<Motos.Length; a+=1)
			{
				Motos[a].SendMessage("ChangeStyle", GUISettingss.bikeStyle[selector]);
			}
		}
		
		prevstyle = GUISettingss.bikeStyle[selector];
		
	}
}
