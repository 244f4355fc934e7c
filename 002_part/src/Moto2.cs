using UnityEngine;

/// <summary>
/// The bike controller on the bike's root.
/// </summary>
[System.Serializable]
public class Moto2 : MonoBehaviour
{
	[System.NonSerialized]
	public static bool isFrontOnAir;
	[System.NonSerialized]
	public static bool isFrontOnAir2;
	[System.NonSerialized]
	public static bool isRearOnAir;
	[System.NonSerialized]
	public static bool isRearOnAir2;
	[System.NonSerialized]
	public static bool frontPopped;
	[System.NonSerialized]
	public static bool frontPopped2;
	[System.NonSerialized]
	public static bool rearPopped;
	[System.NonSerialized]
	public static bool rearPopped2;
	[System.NonSerialized]
	public static Quaternion frontRot;
	[System.NonSerialized]
	public static Quaternion frontRot2;
	[System.NonSerialized]
	public static Quaternion rearRot;
	[System.NonSerialized]
	public static Quaternion rearRot2;
	[System.NonSerialized]
	public static float balance1;
	[System.NonSerialized]
	public static float balance2;
	[System.NonSerialized]
	public static bool engineOn = true;
	[System.NonSerialized]
	public static bool engineOn2 = true;

	public int playerNumber = 1;
}
