/*
 * Holds the track editor help text as one static English string, readable as
 * Instructions.guideText without any instance in a scene.
 */
using UnityEngine;

/// <summary>
/// Derives from MonoBehaviour but defines no methods, so the text is its only content.
/// </summary>
[System.Serializable]
public class Instructions : MonoBehaviour
{
	//*************************************TEXTO EN INGLES*************************************
	[System.NonSerialized] public static string guideText = "The Track Editor is the same tool used internally at quabeTix to create all the original tracks. " +
"Using this editor you can easily create your own tracks or customize any existing track, and share your creations with your friends or even send it to quabeTix to include it as one of the Online tracks. " +
"You start by tracing the track's height, then you place all the obstacles you want into the track, and then you save it and share it." +
"\n\nTRACING: The yellow pins represent the start and finish lines (left and right), slide them up and down before tracing, then trace the track's height " +
"from start to finish using your mouse, if you want to trace it again just press the Reset button." +
"\n\nLANDSCAPING: When you are OK with the track's height, press the button with the mountains icon to create the actual track. " +
"If you press it again it will alternate between different landscapes from Mountain to Desert to Coaster." +
"\n\nEXPLORING: You can zoom in and out to get a better view with the letters \"A\" and \"Z\" on your keyboard. " +
"And you can pan the camera around with the directional keys on your keyboard." +
"\n\nPLACING OBSTACLES: Located at the center of the tools bar, you will find all possible obstacles, each one represented with a button. " +
"Just click and drag any obstacle button into the track, you will see the actual obstacle moving around with your mouse. " +
"Just release to place it, click to select, shift-click to deselect, click and drag to move around, and drag down the toolbar to delete or press the Delete key on your keyboard. " +
"You can even select multiple obstacles with shift-click over each new obstacle and then move all selected obstacles at the same time. " +
"And you can snap an obstacle to its nearest obstacle grid by pressing the Control key while moving it." +
"\n\nOBSTACLE PROPERTIES: When you have one obstacle selected, you can change its size, its rotation and its reactivity (static or dynamic). " +
"These three modifying buttons appear on the right side of the tools bar when an obstacle is selected. You can use the Shift key to change the direction of rotation. " +
"An static obstacle is fixed with a visual column and support while a dynamic obstacle reacts to gravity and other objects. " +
"Some obstacles can not be converted into dynamic." +
"\n\nTESTING: While you are placing obstacles it is important to be able to test how they will behave when playing. " +
"Just use the Play button and a test motorbike will be placed on the track for you to control it, and use the Stop button to get back to edition mode. " +
"If you press the letter \"G\" on your keyboard you will see a ghost motorbike which will be activated on that same position when you press Play." +
"\n\nTRACK FILES: Tracks are saved as small separated files on your hard drive. " +
"Three buttons located on the left side of the tools bar handle these files, one to save your current creation, " +
"one to open any available track, and one to send your track to quabeTix to include it as one of the Online tracks.";

}
