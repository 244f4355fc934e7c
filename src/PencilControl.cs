/*
 * Moves the drawing cursor and the two track pins from mouse, gamepad or glove input while line
 * editing is on. On PC the pencil follows the mouse and turns into an open glove near a pin. In
 * PS3 mode the static navRef selects what the sticks move: 0 the start pin, 1 the pencil, 2 the
 * end pin, and 4 hands control to the GUI. The pencil's target accumulates in the static newLoc,
 * which LineTracer reads as its cursor. Everything eases towards its target with Lerp, and outside
 * line editing the pencil is hidden and pushed far back in z.
 */
using UnityEngine;
using System;

[Serializable]
public class PencilControl : MonoBehaviour {
	public float lerpFactor;
	public GameObject blueprint;
	[NonSerialized]
	public static int navRef = 1;
	private Vector3 screenSpace;
	[NonSerialized]
	public static Vector3 newLoc;
	private Vector3 leftLoc;
	private Vector3 rightLoc;
	private Vector3 bluePrintOrigPos;
	private Transform openGlove;
	private Transform pencil;
	private Transform myTransform;
	private Camera mainCamera;
	private GameObject startPoint;
	private GameObject endPoint;
	private GameObject startGlove;
	private GameObject endGlove;
	private float timer=0;
	private float offsetTime = 0;
	/// <summary>
	/// Edge flags, true from the constructor: a lean steps navRef once and must return to exactly 0
	/// before the next step counts.
	/// </summary>
	private bool bodyLeanZero;
	private bool bodyLeanVertZero;
	
	public PencilControl()
	{
		bodyLeanZero = true;
		bodyLeanVertZero = true;
	}
	
	// Use this for initialization
	void Start () {
		navRef = 1;
		mainCamera = Camera.main;
		myTransform = transform;
		screenSpace =  mainCamera.WorldToScreenPoint(myTransform.position);
		bluePrintOrigPos = blueprint.transform.position;
		pencil = myTransform.Find("Pencil");
		pencil.renderer.enabled = true;
		openGlove = myTransform.Find("Glove_Open");
		openGlove.renderer.enabled = false;
		
		startPoint = GameObject.Find("StartPoint");
		endPoint = GameObject.Find("EndPoint");
		startGlove = GameObject.Find("StartPoint/Glove_Closed");
		endGlove =GameObject.Find("EndPoint/Glove_Closed");

		
		newLoc = transform.position;
		leftLoc = startPoint.transform.position;
		rightLoc = endPoint.transform.position;
	}
	
	// Update is called once per frame
	void Update () 
	{
		//draw the line
		if(GUISettingss.isLineEdit && GUISettingss.lineEnded == false)
		{
			if(GUISettingss.ps3) //PS3
			{
				if(GUINavegation.paused)return;
				if(Input.GetAxis ("Body Lean") == 0)
					bodyLeanZero = true;
				if(Input.GetAxis ("Body Lean Vert") == 0)
					bodyLeanVertZero = true;
				
				// Left and right step within 0 to 2 and clamp there; down, by lean or DPD, jumps
				// to 4 and moves GUI focus.
				if(navRef < 4)
				{
					if(bodyLeanZero && Input.GetAxis ("Body Lean") < -0.01f)
					{
						bodyLeanZero = false;
						navRef -= 1;
						if(navRef < 0) navRef = 0;
					}
					if(bodyLeanZero && Input.GetAxis ("Body Lean") > 0.01f)
					{
						bodyLeanZero = false;
						navRef +=1;
						if(navRef > 2) navRef = 2;
					}
					if(bodyLeanVertZero && Input.GetAxis("Body Lean Vert") < -0.01f)
					{
						bodyLeanVertZero=false;
						navRef = 4;
						GUIEditor.focus = -4;
					}
					
					//for HID gloves
					if(InputManager.GetButtonDown("DPL", 1))
					{
						navRef -= 1;
						if(navRef < 0) navRef = 0;
					}
					if(InputManager.GetButtonDown("DPR", 1))
					{
						navRef +=1;
						if(navRef > 2) navRef = 2;
					}
					if(InputManager.GetButtonDown("DPD", 1))
					{
						navRef = 4;
						GUIEditor.focus = -4;
					}
					
					openGlove.renderer.enabled = false;
					startGlove.renderer.enabled = false;
					endGlove.renderer.enabled = false;
					if(navRef == 1) openGlove.renderer.enabled = true;
					if(navRef == 0) startGlove.renderer.enabled = true;
					if(navRef == 2) endGlove.renderer.enabled = true;
					pencil.renderer.enabled = true;
				}
				else
				{
					// Up returns to the pencil unless help or loading is showing; DPU is read
					// while held rather than on press.
					if(bodyLeanVertZero && Input.GetAxis("Body Lean Vert") > 0.01f)
					{
						bodyLeanVertZero=false;
						if(GUISettingss.isHelping == false && GUISettingss.isLoading == false)
							navRef = 1;
					}
					if(InputManager.GetButton("DPU", 1))
					{
						if(GUISettingss.isHelping == false && GUISettingss.isLoading == false)
							navRef = 1;
					}
					
					openGlove.renderer.enabled = false;
					pencil.renderer.enabled = false;
					startGlove.renderer.enabled = false;
					endGlove.renderer.enabled = false;
				}
				
				//left Body LEan
				if(navRef == 1)
				{
					// Full deflection moves 200 units per second; glove stick values count only
					// beyond a 0.3 dead zone and add to the lean axes.
					newLoc.x = newLoc.x +Input.GetAxis("Body Lean 2")*200*Time.deltaTime;
					newLoc.y = newLoc.y +Input.GetAxis("Body Lean Vert 2")*200*Time.deltaTime;
					if(InputManager.GetAxis("LX",1)>0.3f || InputManager.GetAxis("LX",1) < -0.3f)
						newLoc.x = newLoc.x +InputManager.GetAxis("LX",1)*200*Time.deltaTime;
					if(InputManager.GetAxis("LY",1)>0.3f || InputManager.GetAxis("LY",1) < -0.3f)
						newLoc.y = newLoc.y +InputManager.GetAxis("LY",1)*200*Time.deltaTime;
					
					// The target is clamped rather than the transform, so the pencil may lag
					// behind newLoc but never heads outside ±2150 in x or ±maxCubeHeight in y.
					newLoc.x = Mathf.Clamp(newLoc.x, - 2150.0F, 2150.0F);
					newLoc.y = Mathf.Clamp(newLoc.y, -GUISettingss.maxCubeHeight, GUISettingss.maxCubeHeight);
					
					if(Input.GetButton("Brake"))
						openGlove.renderer.enabled = false;
					if(InputManager.GetButton("A",1))
						openGlove.renderer.enabled = false;
					
					// Covers lerpFactor*deltaTime of the remaining distance per frame; lerpFactor
					// 10 at 60 fps closes about a sixth each frame.
					myTransform.position = Vector3.Lerp(myTransform.position, newLoc, lerpFactor * Time.deltaTime);
					// A blueprint found behind z 0 is put back at its start position.
					if(blueprint.transform.position.z < 0)
						blueprint.transform.position = bluePrintOrigPos;
				}
				
				//left Start Point
				if(navRef == 0)
				{
					// Pins move only vertically, with the same speed, dead zone and height clamp
					// as the pencil.
					leftLoc.y = leftLoc.y +Input.GetAxis("Body Lean Vert 2")*200*Time.deltaTime;
					if(InputManager.GetAxis("LY",1)>0.3f || InputManager.GetAxis("LY",1) < -0.3f)
						leftLoc.y = leftLoc.y +InputManager.GetAxis("LY",1)*200*Time.deltaTime;
					
					leftLoc.y = Mathf.Clamp(leftLoc.y, -GUISettingss.maxCubeHeight, GUISettingss.maxCubeHeight);

					startPoint.transform.position = Vector3.Lerp(startPoint.transform.position, leftLoc, lerpFactor * Time.deltaTime);
				}
				
				//left End Point
				if(navRef == 2)
				{
					rightLoc.y = rightLoc.y +Input.GetAxis("Body Lean Vert 2")*200*Time.deltaTime;
					if(InputManager.GetAxis("LY",1)>0.3f || InputManager.GetAxis("LY",1) < -0.3f)
						rightLoc.y = rightLoc.y +InputManager.GetAxis("LY",1)*200*Time.deltaTime;

					rightLoc.y = Mathf.Clamp(rightLoc.y, -GUISettingss.maxCubeHeight, GUISettingss.maxCubeHeight);
					endPoint.transform.position = Vector3.Lerp(endPoint.transform.position, rightLoc, lerpFactor * Time.deltaTime);
				}
				
			}
			else //PC
			{
				// newLoc is overwritten from the mouse each frame, projected at the pencil's
				// starting screen depth.
				newLoc = mainCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenSpace.z));
				myTransform.position = Vector3.Lerp(myTransform.position, newLoc, lerpFactor * Time.deltaTime);
				if(blueprint.transform.position.z < 0)
					blueprint.transform.position = bluePrintOrigPos;

				//if pencil is near a DISTANCE point change rotation
				if(myTransform.position.x < (startPoint.transform.position.x+100))
					EvalOnPin(2f/3f, new Vector3(90,180,0));
				else if(myTransform.position.x > (endPoint.transform.position.x-100))
					EvalOnPin(-2f/3f, new Vector3(90,220,0));
				else //if pencil is just free to move
				{
					// The bottom 90 and top 30 pixels of the screen, or any open dialog, hide both
					// cursors.
					if(GUISettingss.isLoading == true || GUISettingss.isSaving == true || GUISettingss.isHelping == true || GUISettingss.isTrackOfNewVersion == true
					   || Input.mousePosition.y < 90 || Input.mousePosition.y > Screen.height-30)
					{
						pencil.renderer.enabled = false;
						openGlove.renderer.enabled = false;
					}
					else
					{
						pencil.renderer.enabled = true;
						openGlove.renderer.enabled = false;
					}
				}
			}
		}//END LINE EDIT
		else
		{
			myTransform.position = new Vector3(myTransform.position.x, myTransform.position.y, -50000);
			pencil.renderer.enabled = false;
			openGlove.renderer.enabled = false;
		}
	}//END UPDATE
	
	/// <summary>
	/// Shows the open glove at local x moveLocal with world Euler angles rotate, or hides both
	/// cursors under the same dialog and screen-edge rule as the free pencil.
	/// </summary>
	public void EvalOnPin(float moveLocal, Vector3 rotate)
	{
		if(GUISettingss.isLoading == true || GUISettingss.isSaving == true || GUISettingss.isHelping == true || GUISettingss.isTrackOfNewVersion == true
		   || Input.mousePosition.y < 90 || Input.mousePosition.y > Screen.height-30)
		{
			pencil.renderer.enabled = false;
			openGlove.renderer.enabled = false;
			return;
		}
		
		pencil.renderer.enabled = false;
		openGlove.renderer.enabled = true;
		
		Vector3 glovePos = openGlove.localPosition;
		glovePos.x = moveLocal;
		openGlove.localPosition = glovePos;
		
		Quaternion gloveRotation = openGlove.rotation;
		gloveRotation.eulerAngles = rotate;
		openGlove.rotation = gloveRotation;
	}
}
