using UnityEngine;

/// <summary>
/// Reads the game pads 1 and 2 through Unity's joystick input. Buttons: A, B, X, Y, X2 (right
/// shoulder) and the D-pad DPL, DPR, DPU, DPD, as joystick buttons; sticks LX, LY, RX, RY, as the
/// axes named with the pad number in the input settings (LX1, RY2, ...).
/// </summary>
public class InputManager
{
	private static int ButtonIndex(string name)
	{
		switch (name)
		{
			case "A": return 0;
			case "B": return 1;
			case "X": return 2;
			case "Y": return 3;
			case "X2": return 5;
			case "DPL": return 11;
			case "DPR": return 12;
			case "DPU": return 13;
			case "DPD": return 14;
		}
		return -1;
	}

	private static string ButtonKey(string name, int pad)
	{
		return "joystick " + pad + " button " + ButtonIndex(name);
	}

	public static bool GetButton(string name, int pad)
	{
		return Input.GetKey(ButtonKey(name, pad));
	}

	public static bool GetButtonDown(string name, int pad)
	{
		return Input.GetKeyDown(ButtonKey(name, pad));
	}

	public static bool GetButtonUp(string name, int pad)
	{
		return Input.GetKeyUp(ButtonKey(name, pad));
	}

	public static float GetAxis(string name, int pad)
	{
		return Input.GetAxis(name + pad);
	}

	/// <summary>Whether a pad is there.</summary>
	public static bool SetPad()
	{
		return Input.GetJoystickNames().Length > 0;
	}
}
