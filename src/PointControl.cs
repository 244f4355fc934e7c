/*
 * Lets the user drag a track pin up and down with the mouse before the line is finished. Pressing
 * on it records its screen position and clears GUISettingss.isLineEdit, pausing line drawing and
 * the pencil until release sets it again. Once the line has ended, the handlers do nothing and
 * Update hides the closed glove.
 */
using UnityEngine;
using System;

[Serializable]
public class PointControl : MonoBehaviour {
	private Vector3 screenSpace;
	private Vector3 pointVect;
	private Transform closedGlove;
	private bool isGrabbing;
	private Vector3 origSize;
	private BoxCollider myCollider;
	private Transform myTransform;
	private Camera mainCamera;
	
	// Use this for initialization
	void Start () {
		mainCamera = Camera.main;
		myTransform = transform;
		closedGlove = myTransform.Find("Glove_Closed");
		myCollider = (BoxCollider)GetComponent(typeof(BoxCollider));
		origSize = myCollider.size;
	}
	
	// Update is called once per frame
	void Update () {
		if(GUISettingss.lineEnded == true)
			closedGlove.renderer.enabled = false;
		
		// With a skybox set, the collider becomes a unit box; otherwise it keeps the size read in
		// Start.
		if(RenderSettings.skybox != null)
			myCollider.size = Vector3.one;
		else myCollider.size = origSize;
	}
	
	public void OnMouseOver()
	{
		if(!isGrabbing)
		{
			if(!GUISettingss.lineEnded)
				closedGlove.renderer.enabled = false;
		}
	}
	
	public void OnMouseExit()
	{
		if(!isGrabbing)
		{
			if(!GUISettingss.lineEnded)
				closedGlove.renderer.enabled = false;
		}
	}
	
	public void OnMouseDown()
	{
		if(!GUISettingss.lineEnded)
		{
			screenSpace = mainCamera.WorldToScreenPoint(myTransform.position);
			GUISettingss.isLineEdit = false;
			closedGlove.renderer.enabled = true;
			isGrabbing = true;
		}
	}
	
	public void OnMouseDrag()
	{
		if(!GUISettingss.lineEnded)
		{
			// Only the mouse y is used, with x and depth fixed at the press position, so the pin
			// moves straight up and down and stops at ±maxCubeHeight.
			pointVect = mainCamera.ScreenToWorldPoint(new Vector3(screenSpace.x, Input.mousePosition.y, screenSpace.z));
			if((pointVect.y <= GUISettingss.maxCubeHeight && pointVect.y >=0)
			   || (pointVect.y >= -GUISettingss.maxCubeHeight && pointVect.y <0))
				myTransform.position = new Vector3(myTransform.position.x, pointVect.y, myTransform.position.z);
			else if(pointVect.y > GUISettingss.maxCubeHeight && pointVect.y >=0)
			{
				Vector3 vect = myTransform.position;
				vect.y = GUISettingss.maxCubeHeight;
				myTransform.position = vect;
			}
			else if(pointVect.y < -GUISettingss.maxCubeHeight && pointVect.y <0)
			{
				Vector3 vect = myTransform.position;
				vect.y = -GUISettingss.maxCubeHeight;
				myTransform.position = vect;
			}
		}
	}
	
	public void OnMouseUp()
	{
		if(!GUISettingss.lineEnded)
		{
			isGrabbing = false;
			GUISettingss.isLineEdit = true;
			closedGlove.renderer.enabled = false;
		}
	}
}
