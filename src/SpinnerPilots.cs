/*
 * Each frame turns the display to the selected rider and, when that slot's style changes, sends
 * ChangeStyle to every listed pilot.
 */
using UnityEngine;

public class SpinnerPilots : MonoBehaviour 
{
	/// <summary>
	/// Starting at 10 makes the first frame send the style unless it already equals 10.
	/// </summary>
	private int prevstyle = 10;
	
	public GameObject [] Pilots;
	
	public int selector;
	
	
	void Update () 
	{
		
		Vector3 angles = transform.localEulerAngles;
		// A value of 1 gives 90 degrees.
		angles.y = 90*GUISettingss.pilot[selector];
		transform.localEulerAngles = angles;
		
		if (prevstyle != GUISettingss.riderStyle[selector])
		{
			for (var a=0; a<Pilots.Length; a+=1)
			{
				Pilots[a].SendMessage("ChangeStyle", GUISettingss.riderStyle[selector]);
			}
		}
		
		prevstyle = GUISettingss.riderStyle[selector];
		
	}
}
