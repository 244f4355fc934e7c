/*
 * Builds a flat ribbon mesh along a track line drawn with the mouse or, in PS3 mode, with the
 * pencil position PencilControl publishes in newLoc. While drawing, each accepted cursor position
 * is reached in fixed x steps, and each step appends a LineSection to points and the same raw
 * position to tempPoints. Every frame the mesh is rebuilt from points plus a temporary point at
 * the cursor. Releasing the input with more than one point ends the line, limits the slope to the
 * end pin and fills in the remaining run. After that, the SmoothCurve coroutine re-smooths heights
 * whenever movAvgLength changes and publishes them in GUISettingss.currentTrackPoints, which
 * SetPoints can load back.
 */
using UnityEngine;
using System;
using System.Collections;


[Serializable]
[RequireComponent(typeof(MeshFilter))]
public class LineTracer : MonoBehaviour {
	
	public GameObject startingPoint;
	public GameObject endPoint;
	public float minDistance;
	public float minSmoothDistance;
	public float height;
	public Color lineColor;
	public float minAngle;
	public int movAvgLength;
	private float prevminSmoothDistance = 0F;
	private float prevMovAvgLength = 0F;
	private float vectAngle = 0F;
	private bool isUpPeack = false;
	private float angleStep = 0F;
	private Vector3 screenSpace;
	/// <summary>
	/// Entries the mesh is built from; every push pairs with one on tempPoints, so index j matches
	/// in both arrays.
	/// </summary>
	private UnityScript.Lang.Array points;
	/// <summary>
	/// Raw positions as first generated; smoothing averages these, so heights in points can be
	/// recomputed for any window without compounding.
	/// </summary>
	private UnityScript.Lang.Array tempPoints;
	private LineSection tempPoint;
	private Mesh mesh;
	private Vector3[] vertices;
	private Color[] colors;
	private Vector2[] uv;
	private Vector3 tempVect;
	private Vector3 deltaV3 = new Vector3(0.0F, 0.0F, 0.0F);
	private Vector3 deltaV3a = new Vector3(0.0F, 0.0F, 0.0F);
	private Vector3 deltaV3b = new Vector3(0.0F, 0.0F, 0.0F);
	private Vector3 vector1 = new Vector3(0.0F, 0.0F, 0.0F);
	private Vector3 vector2 = new Vector3(0.0F, 0.0F, 0.0F);
	private float distCounter = 0.0F;
	private int i = 0;
	private int j = 0;
	private int k = 0;
	private bool crossUp = false;
	
	// Use this for initialization
	void Start () {
		// Its z, the screen depth of the world origin, is reused in ScreenToWorldPoint so the
		// mouse maps onto that depth plane.
		screenSpace = Camera.main.WorldToScreenPoint(new Vector3(0.0F, 0.0F, 0.0F));
		mesh = ((MeshFilter)GetComponent(typeof(MeshFilter))).mesh;
		ResetValues();
		StartCoroutine(SmoothCurve());
	}
	
	/// <summary>
	/// Shrinks the drawing to a single point at the start pin in both arrays and resets the
	/// moving-average marker.
	/// </summary>
	public void ResetValues()
	{
		crossUp = false;
		prevminSmoothDistance =0;
		prevMovAvgLength = 0;
		points = new UnityScript.Lang.Array();
		tempPoints = new UnityScript.Lang.Array();
		mesh = ((MeshFilter)GetComponent(typeof(MeshFilter))).mesh;
		mesh.Clear();
		tempPoint = new LineSection();
		tempPoint.point = startingPoint.transform.position;
		tempPoint.upDir = Vector3.up;
		tempPoints.Push(tempPoint.point);
		points.Push(tempPoint);
	}
	
	// Update is called once per frame
	void Update () {
		// On PS3, drawing needs crossUp, which is set only once both draw buttons are released, so
		// a button still held from a menu press does not start a line.
		if(GUISettingss.ps3 && !Input.GetButton("Brake") && !InputManager.GetButton("A",1)) 
			crossUp = true;
		if(GUISettingss.retrace) {
			ResetValues();
			GUISettingss.retrace = false;
			((TerrainControl)GameObject.Find("Terrains").GetComponent(typeof(TerrainControl))).ActivateTerrain(1000);	
		}
		
		((MeshRenderer)GetComponent(typeof(MeshRenderer))).enabled = !GUISettingss.isTerrainLoaded;

		// Returns before mesh.Clear, so while a dialog is open the last built mesh stays on
		// screen.
		if(GUISettingss.isSaving || GUISettingss.isLoading || GUISettingss.isHelping || GUISettingss.isTrackOfNewVersion) return;
		if(GUISettingss.isLineEdit && GUISettingss.lineEnded == false)//for drawing the track
		{
			float slope = 0;
			Vector3 smoothingVector3 = new Vector3(0f, 0f, 0f);
			if((!GUISettingss.ps3 && Input.GetKey(KeyCode.Mouse0)) || //for pc
				(GUISettingss.ps3 && PencilControl.navRef == 1 && crossUp && (Input.GetButton("Brake") || InputManager.GetButton("A",1)))) //for ps3
			{
				//for PS3
				if(GUISettingss.ps3 == true)
					tempVect = PencilControl.newLoc;
				else	//for PC
					tempVect = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenSpace.z));
				
				if(IsValidPoint(tempVect))
				{
					// Steps of minSmoothDistance along x, each with the slope towards the new
					// point, run ceil(dx/step) times; e.g. dx 25 and step 10 give 2.5 and three
					// steps, reaching x+30.
					Vector3 lastRawPoint = (Vector3)tempPoints[tempPoints.length-1];
					deltaV3 = tempVect - lastRawPoint;
					slope = deltaV3.y / deltaV3.x;
					smoothingVector3 = new Vector3(minSmoothDistance, minSmoothDistance * slope);
				
					distCounter=0;
					if(deltaV3.x > minSmoothDistance)
					{ 
						distCounter = (deltaV3.x/minSmoothDistance);
						for(i=0;i<distCounter;i++)
						{
							tempPoint  = new LineSection();
							lastRawPoint = (Vector3)tempPoints[tempPoints.length-1];
							tempPoint.point = lastRawPoint + smoothingVector3;
							tempPoint.upDir = Vector3.up;
							tempPoints.Push(tempPoint.point + Vector3.zero);
							points.Push(tempPoint);
						}
					}
				}
			}
			else
			{
				// Input released: with any point beyond the start, the line is finished and focus
				// passes to the GUI through navRef 4.
				if(points.length > 1)
				{
					GUISettingss.lineEnded = true;
					GUIEditor.focus=GUIEditor.objLen+3;
					PencilControl.navRef = 4;
					// Measured from straight up: below minAngle the end is too steep upward, above
					// 180-minAngle too steep downward, so the end pin's y becomes a rise or fall
					// of dx/tan(minAngle), e.g. minAngle 45 and dx 100 give 100.
					float angleOfEnd = Vector3.Angle(endPoint.transform.position - ((LineSection)points[points.length-1]).point, Vector3.up);
			
					Vector3 endPosition = endPoint.transform.position;
					if(angleOfEnd < minAngle)
						endPosition.y = ((LineSection)points[points.length-1]).point.y + (endPosition.x - ((LineSection)points[points.length-1]).point.x) / Mathf.Tan(Mathf.Deg2Rad* minAngle);
					else if(angleOfEnd > (180-minAngle))
						endPosition.y = ((LineSection)points[points.length-1]).point.y - (endPosition.x - ((LineSection)points[points.length-1]).point.x) / Mathf.Tan(Mathf.Deg2Rad* minAngle);
					endPoint.transform.position = endPosition;
					Vector3 lastRawPoint = (Vector3)tempPoints[tempPoints.length-1];
					deltaV3 = endPoint.transform.position- lastRawPoint;
					slope = deltaV3.y / deltaV3.x;
					smoothingVector3 = new Vector3(minSmoothDistance, minSmoothDistance * slope);
				
					distCounter=0;
					if(deltaV3.x > minSmoothDistance)
					{ 
						distCounter = (deltaV3.x/minSmoothDistance);
						for(i=0;i<distCounter;i++)
						{
							tempPoint  = new LineSection();
							lastRawPoint = (Vector3)tempPoints[tempPoints.length-1];
							tempPoint.point = lastRawPoint + smoothingVector3;
							tempPoint.upDir = Vector3.up;
							tempPoints.Push(tempPoint.point + Vector3.zero);
							points.Push(tempPoint);
						}
					}
					GUISettingss.blockSize = minSmoothDistance*4;

				}
			}
		}
		mesh.Clear();
		if(points.length < 2) return;
		//draw the full track only if track is ended
		//or draw live when is not
		if(GUISettingss.lineEnded == false)
		{
			// Temporary point at the live cursor so the preview reaches it; it is popped once the
			// arrays are filled.
			tempPoint = new LineSection();
			
			if(GUISettingss.ps3 == true)//for PS3
				tempPoint.point = PencilControl.newLoc;
			else	//for PC
				tempPoint.point = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenSpace.z));
			
			tempPoint.upDir = Vector3.up;
			points.Push(tempPoint);
		}
                   
		vertices = new Vector3[points.length * 2];	
		colors = new Color[points.length * 2];
		uv = new Vector2[points.length * 2];
		
		LineSection p1 = (LineSection)points[0];
		Vector3 dir;
		Matrix4x4 trans = transform.worldToLocalMatrix;
		((LineSection)points[0]).point = startingPoint.transform.position;
		if(GUISettingss.lineEnded == true)
			((LineSection)points[points.length-1]).point = endPoint.transform.position;
		
		// Two vertices per point, at the point and height units along upDir, in local space; u is
		// local x, v is 0 below and 1 above.
		for (i=0;i<points.length;i++) 
		{
			p1 = (LineSection)points[i];
			dir = p1.upDir;
			vertices[i * 2 + 0] = trans.MultiplyPoint(p1.point);
			vertices[i * 2 + 1] = trans.MultiplyPoint(p1.point + dir * height);
			
			uv[i * 2 + 0] = new Vector2(vertices[i*2+0].x, 0);
			uv[i * 2 + 1] = new Vector2(vertices[i*2+1].x, 1);
			
			colors[i * 2 + 0] = lineColor;
			colors[i * 2 + 1] = lineColor;
		}
		
		
		// Two triangles per segment; e.g. 3 points make 6 vertices and 12 indices, segment 0 using
		// 0,1,2 and 2,1,3.
		int[] triangles = new int[(points.length-1)*2*3];
		for (i=0;i<triangles.Length/6;i++) 
		{
			triangles[i*6+0] = i*2;
			triangles[i*6+1] = i*2+1;
			triangles[i*6+2] = i*2+2;
			triangles[i*6+3] = i*2+2;
			triangles[i*6+4] = i*2+1;
			triangles[i*6+5] = i*2+3;
		}
		
		//remove the temp point created for drawing from mouse pos
		if(GUISettingss.lineEnded == false)
			points.Pop();
		
		mesh.vertices = vertices;
		mesh.colors = colors;
		mesh.uv = uv;
		mesh.triangles = triangles;
	}
	
	/// <summary>
	/// Runs every frame but works only after the line has ended and movAvgLength differs from the
	/// value last applied; recording prevMovAvgLength stops repeated smoothing.
	/// </summary>
	public IEnumerator SmoothCurve (){
		//while GUI is open
		while(true)
		{
			//if there is a change in movAvgLength
			if(GUISettingss.lineEnded && prevMovAvgLength != movAvgLength)
			{
				if(movAvgLength <= 0)
					movAvgLength = 1;
				float sma = 0;
				GUISettingss.currentTrackPoints = new Vector3[points.length];
				for(j=0; j<tempPoints.length; j++)	//for POINTS that were used in the Raw Data
				{
					// Centred mean of raw heights over 2*movAvgLength+1 points; with length 2,
					// point 5 averages raw y at 3 to 7. Points within movAvgLength of either end
					// keep their current height.
					if(j < movAvgLength || j >= (tempPoints.length-movAvgLength))	//first or last cannot smooth
						sma =((LineSection)points[j]).point.y;
					else
					{
						sma = 0;
						for(k=j-movAvgLength; k <= j+movAvgLength; k++)
						{
							Vector3 tempv3 = (Vector3)tempPoints[k];
							sma += tempv3.y;
						}
						sma /= ((movAvgLength*2)+1);
					}
					
					((LineSection)points[j]).point.y = sma;
					GUISettingss.currentTrackPoints[j] =((LineSection)points[j]).point;
				}
				prevMovAvgLength = movAvgLength;
			}
			yield return null;
		}
	}
	
	/// <summary>
	/// Refreshes the start point from its pin while nothing has been drawn, then accepts only
	/// points within ±maxLineHeight, not behind the last point, at least 400 from each pin in x, at
	/// least minDistance away and between minAngle and 180-minAngle from vertical.
	/// </summary>
	public bool IsValidPoint(Vector3 newPoint)
	{
		if(tempPoints.length ==1)
		{
			tempPoints[0] = startingPoint.transform.position;
			((LineSection)points[0]).point = startingPoint.transform.position;
		}
		if(newPoint.y <= GUISettingss.maxLineHeight && newPoint.y >= -GUISettingss.maxLineHeight && //height validatio
			newPoint.x >= ((LineSection)points[points.length-1]).point.x && //valid X longitude
			newPoint.x <= (endPoint.transform.position.x - 400) && //valid X longitude
			newPoint.x >= (startingPoint.transform.position.x + 400))
		{
			deltaV3 = newPoint - ((LineSection)points[points.length-1]).point;
			vectAngle = Vector3.Angle(deltaV3, Vector3.up);
			if(deltaV3.magnitude >= minDistance && //magnitude validation
			 (vectAngle >= minAngle && vectAngle <= (180-minAngle))) //angle validation
					return true;
		}
		return false;
	}
	
	/// <summary>
	/// Rebuilds both arrays from GUISettingss.currentTrackPoints and marks the line ended; matching
	/// prevMovAvgLength first keeps SmoothCurve from re-smoothing loaded heights. Pins move to the
	/// first and last points.
	/// </summary>
	public void SetPoints()
	{
		GUISettingss.lineEnded=true;
		points = new UnityScript.Lang.Array();
		// The loaded points are the raw data a later change of the smoothing length works from.
		tempPoints = new UnityScript.Lang.Array();
		prevMovAvgLength = movAvgLength;
		for(int i=0; i<GUISettingss.currentTrackPoints.Length; i++)
		{
			tempPoint = new LineSection();
			tempPoint.point = GUISettingss.currentTrackPoints[i];
			tempPoint.upDir = Vector3.up;
			points.Push(tempPoint);
			tempPoints.Push(tempPoint.point + Vector3.zero);
		}
		startingPoint.transform.position = GUISettingss.currentTrackPoints[0];
		endPoint.transform.position = GUISettingss.currentTrackPoints[GUISettingss.currentTrackPoints.Length-1];
		
	}
}
