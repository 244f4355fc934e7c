using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class DesertDunes: MonoBehaviour {
	
	public GameObject cubeCol;					//gameobject for trespass prevention
	public Transform[] decorations;				//array of decoration objects for random instantiations
	public Transform storm;						//transform reference
	public Transform pyramid;					//transform reference
	
	public float maxSlope;						//maximum allowed slope
	
	public int baseSideOffset;					//number of vertices on +x axis next to the raceline
	public int sideOffset;						//number of vertices on -x and +x axes outside of the raceline
	public int lineSmoothFactor = 0;			//bezier smothing factor
	
	public int extensionFactor = 1;				//factor of hills width diveded up nad down
	public float heightOffset = 0f;				//Y axis offset
	
	public Material MeshMaterial;				//outside mesh material
	public Material insideMaterial;				//inside mesh material
	
	public PhysicMaterial physMaterial;			//physics material for the trespass prevengion colliders
	
	public float mountainWidthFactor;			//multiplied iterator of gameplay width for hills
	public float lacunarity = 	6.18f;
	public float h = 			0.69f;
	public float octaves = 		8.379f;
	public float offset = 		0.75f;
	public float scaleX = 		0.02f;
	public float scaleY = 		0.1f;
	
	private GameObject flatInside;				//inside mesh gameobject
	private Array plantsArr;					//array of decoration gameobjects
	
	private Vector3[] innerArray;				//bezier smoothed array - for local calculations|
	
	private float origBaseOffset;				//temporary for base-offset calculations
	private GameObject intCubeCol;				//temporary for collider generation
	
	private Array mountainData;					//for mountain creation
	private bool isActive = false;				//activation flag
	private int arrayLength;					//overall array size
	private int arrayWidth;						//overall size of line width
	
	private int origBaseSideOffset;				//original basec-Offset for deactivation revert
	private int origSideOffset;					//original offset for deactivation revert
	private float TerrainAmplitude;
	private int sideDownOffset;					//offset for model downstream
	
	private Perlin perlin;						//for async. terrain impulses generation
	private FractalNoise fractal;				//for async. terrain impulses generation
	
	private Transform myColliderObj;			//container for trespass prevention colliders
	private int myColliderOffset;				//distance of collider plane points shift to protect the inside model
	private Vector3[] myMeshVertices;			//for local Emssh usage in other methods
	private Texture2D blendTexture;				//blendmap for terrain creation
	private Texture2D trackTexture;				//track blendmap for terrain creation
	
	private bool[] canPlant;					//flag whether decoration can be planted to a certain position
	
	private bool isLoaded = false;				//flag whether the terrain was already loaded
	
	private bool hasChanged =false;				//flag for checking if any local variable changed - only used when turning the terrain off
	private float pondHeight;					//average height of the pond (center of the map) to place the pyramid properly
	
	public virtual void Init()
	{
		plantsArr = new Array();
		
		//local values check
		if(extensionFactor < 1) extensionFactor = 1;
		
		//old values presearvation
		origBaseSideOffset = baseSideOffset;
		origSideOffset = sideOffset;
		
		origBaseOffset = baseSideOffset+1;
		
		if(!(GetComponent(typeof(MeshFilter)) as MeshFilter)) gameObject.AddComponent(typeof(MeshFilter));
		if(!(GetComponent(typeof(MeshRenderer)) as MeshRenderer)) gameObject.AddComponent("MeshRenderer");
		
		// Create2DArray recomputes this with 15 after it scales sideOffset.
		sideDownOffset = sideOffset-10;
		
		myColliderOffset = (sideOffset-15);
		
		if(!(mountainWidthFactor>0)) mountainWidthFactor = 1;
	}
			
/*
 * Here's the main stuff
 */
	public virtual void ActivateTerrain()
	{
		//Block cleaing and initialization
		if(blendTexture) Destroy(blendTexture);
		if(trackTexture) Destroy(trackTexture);

		perlin = new Perlin ();
		fractal = new FractalNoise (h,lacunarity,octaves,perlin);

		isActive = true;
		Create2DArray();
		SmoothCurve();
		GenerateMesh();
		// Decorations are placed only in the scene named "Game". GenerateDecorations also clears
		// canPlant.
		if(Application.loadedLevelName == "Game")
		{
			GenerateDecorations();
		}
		GenerateCollider();
		
		CreateSecondBlendmap();
		CreateTrackmap();
		
		// innerArray is only needed while building, so it is dropped here; GenerateMesh must run
		// before this point.
		innerArray=null;
		
	}
	
/*
 * Turn off procedure
 */
	public virtual void DeactivateTerrain()
	{
		//restore original values
		if(isActive)
		{
			if(hasChanged)
			{
				sideOffset = origSideOffset;
				baseSideOffset = origBaseSideOffset;
			}
			hasChanged = false;
			
			isActive = false;
			//mesh clear
			(GetComponent(typeof(MeshFilter)) as MeshFilter).mesh.Clear();
			
			//plants clear
			Destroy(myColliderObj.gameObject);
			
			// This is only reached after an activation, because myColliderObj is created in
			// ActivateTerrain.
			foreach(Transform i in plantsArr)
			{
				Destroy(i.gameObject);
			}
			
			if(plantsArr != null) plantsArr.Clear();
			
			Destroy(flatInside);
		}
		//terrain initialization in case not active
		else
		{
			// On the first call there is nothing to remove, so this sets up the defaults and
			// components instead.
			Init();
		}
	}

/*
 * Method for cretaing and filling a 2D array of data
 */
	public virtual void Create2DArray()
	{
		Array tempArray = new Array();
		// The offsets are scaled by the smoothing factor so they keep the same share of the track
		// after Bezier smoothing; for example sideOffset 20 with factor 2 becomes 20+19*2 = 58.
		// This runs on every call, so the values grow each time until DeactivateTerrain restores
		// them.
		sideOffset += (sideOffset-1) * this.lineSmoothFactor;
		baseSideOffset += (baseSideOffset-1) * this.lineSmoothFactor;
		sideDownOffset = sideOffset -15;
		
		// Setting this flag tells DeactivateTerrain to put back the unscaled offsets kept in
		// origBaseSideOffset and origSideOffset.
		hasChanged =true;
		
		innerArray = Smoother.SmoothArray(GUISettingss.currentTrackPoints,this.lineSmoothFactor);
		arrayLength = innerArray.Length+sideOffset*2;
		// The width is baseSideOffset on each side, multiplied by extensionFactor, plus 3 centre
		// columns. For example 5*2*1+3 = 13; the rows then hold arrayWidth+3 entries.
		arrayWidth = baseSideOffset*2*extensionFactor+3;
		
		int i=0;
		int j=0;
		
		//Initializing the array
		for(i=0;i<arrayLength;i++)
		{
			tempArray[i] = new Array();
			for(j=0;j<arrayWidth+2+1;j++)
			{
				//Basic initialization
				(tempArray[i] as Array)[j] = 0.0f;
				// Rows inside the lead-in and lead-out take the first or last track height. The
				// columns baseSideOffset to baseSideOffset+2 along the middle copy the raceline
				// height.
				if(i<sideOffset) (tempArray[i] as Array)[j]=innerArray[0].y;
				else if(i>=arrayLength-sideOffset-2) (tempArray[i] as Array)[j]=innerArray[innerArray.Length-1].y;
				else if(j>=baseSideOffset && j<=baseSideOffset+2 && i>=sideOffset) (tempArray[i] as Array)[j]=innerArray[i-sideOffset].y ;
			}
		}
		
		float sum=0;
		// pondHeight averages the 20 (21 for an odd length) track heights around the middle of the smoothed line, so the
		// line needs at least 20 points or the index leaves the array.
		for(i=(int)(innerArray.Length*0.5f-10);i<innerArray.Length*0.5f+10;i++) sum+=innerArray[i].y;
		pondHeight = sum/(i-(int)(innerArray.Length*0.5f-10));
		
		mountainData = tempArray;
	}
	
	public virtual void SmoothCurve()
	{
		if(extensionFactor == 1) SmoothSingle(); 
		else SmoothMore();		
	}

/*
 * Method for treating the array as a single 2 points curve (using bezier for smoothing this one)
 */
	public virtual void SmoothMore()
	{
		float m=0.0f;
		float h=0.0f;
		
		int i=0;
		int j=0;
		
		float right = 2*baseSideOffset+3;
		
		for(i=0; i<arrayLength; i++)
		{
			for(j=((int)right); j<arrayWidth+3; j++)
			{
				(mountainData[i] as Array)[j] = pondHeight -300 + 100*fractal.HybridMultifractal(i*scaleX+Time.time,j*scaleY+Time.time,offset);
			}
		}
		
		//random terrain impulses
		for(i=sideDownOffset; i<arrayLength-sideDownOffset; i++)
		{
			for(j=0; j< right; j++)
			{
				if(j < baseSideOffset)
				{	
					m = (float.Parse(((mountainData[i] as Array)[baseSideOffset]).ToString())+GUISettingss.maxLineHeight+heightOffset);
					// This is a parabola that is zero at the raceline column, so the inner slope
					// meets the track without a step and drops by maxLineHeight+heightOffset
					// toward column 0.
					h = -m/Mathf.Pow(baseSideOffset,2);
					(mountainData[i] as Array)[j] = (float.Parse(((mountainData[i] as Array)[baseSideOffset]).ToString()) + h*Mathf.Pow(baseSideOffset-j-0.25f,2));
				}
				else if(j> (baseSideOffset+2))
				{
					m = -(float.Parse(((mountainData[i] as Array)[baseSideOffset]).ToString()))+(float.Parse(((mountainData[i] as Array)[((int)right)]).ToString()));
					// The outer slope rises as a parabola from the raceline height to the noise
					// height at column "right", with baseSideOffset+1 as the span.
					h = m/Mathf.Pow(baseSideOffset+1,2);
					(mountainData[i] as Array)[j] = (float.Parse(((mountainData[i] as Array)[baseSideOffset]).ToString()) + h*Mathf.Pow(j-baseSideOffset-2,2));
				}
			}
		}
		
		//downstream pipe generation code
		for(j=0; j< arrayWidth+2+1; j++)
		{
			for(i=0; i < sideDownOffset; i++)
			{
					m = (float.Parse(((mountainData[sideDownOffset] as Array)[j]).ToString())+GUISettingss.maxLineHeight+heightOffset);
					// The pipe rows before sideDownOffset curve downward toward row 0, continuing
					// from row sideDownOffset, so sideDownOffset must be positive or this divides
					// by zero.
					h = -m/Mathf.Pow(sideDownOffset,2);
					(mountainData[i] as Array)[j] = (float.Parse(((mountainData[sideDownOffset] as Array)[j]).ToString()) + h*Mathf.Pow(sideDownOffset-i,2));
			}
		}
		
		//upstream pipe generation code
		for(j=0; j< arrayWidth+2+1; j++)
		{
			for(i=arrayLength-sideDownOffset; i<arrayLength; i++)
			{
					m = (float.Parse(((mountainData[arrayLength-sideDownOffset-1] as Array)[j]).ToString())+GUISettingss.maxLineHeight+heightOffset);
					// This mirrors the downstream pipe at the far end and continues from the last
					// row in the middle range.
					h = -m/Mathf.Pow(sideDownOffset,2);
					(mountainData[i] as Array)[j] = (float.Parse(((mountainData[arrayLength-sideDownOffset-1] as Array)[j]).ToString()) + h*Mathf.Pow(i-arrayLength+sideDownOffset,2));
			}
		}		
	}
	
/*
 * Method for treating the array as a 3 points curve (and smoothing this one with a custom code as well as bezier)
 */
	public virtual void SmoothSingle()
	{
		float m=0.0f;
		float h=0.0f;
		
		int i=0;
		int j=0;
		
		float[] preArr = new float[arrayLength];
		float[] arr = new float[arrayLength];
		
		for(i=0; i<arrayLength; i++)
		{
			// preArr is offset from the raceline column by noise, and arr below smooths it into a
			// dune profile along the track.
			preArr[i] = GUISettingss.maxLineHeight*0.25f-float.Parse(((mountainData[i] as Array)[baseSideOffset]).ToString())+100* fractal.HybridMultifractal(i*scaleX+Time.time,baseSideOffset*scaleX+Time.time,offset);
		}
		
		
		//smoothing based on gauss distribution
		float s; int sz;
		for(i=0;i<arrayLength;i++)
		{
			// The first and last three rows have no full 7-wide window, so they keep their raw
			// value.
			if(i<3 || i >= arrayLength-3) s=preArr[i];
			else
			{
				s=0;
				for(sz=i-3;sz<=i+3;sz++)
				{
					s+=preArr[sz];
				}
				// This takes an equal-weight 7-sample moving mean of rows i-3 to i+3.
				s/=7;
			}
			arr[i]=s;
		}
		
		//random terrain impulses
		for(i=sideDownOffset; i<arrayLength-sideDownOffset; i++)
		{
			for(j=0; j< arrayWidth+3; j++)
			{
				if(j < baseSideOffset)
				{	
					m = (float.Parse(((mountainData[i] as Array)[baseSideOffset]).ToString())+GUISettingss.maxLineHeight+heightOffset);
					h = -m/Mathf.Pow(baseSideOffset,2);
					(mountainData[i] as Array)[j] = (float.Parse(((mountainData[i] as Array)[baseSideOffset]).ToString()) + h*Mathf.Pow(baseSideOffset-j-0.25f,2));
				}
				else if(j> (baseSideOffset+2))
				{
					m = arr[i];
					// Outside the raceline the dune height grows with the square of the distance
					// from column baseSideOffset+2, scaled by the smoothed profile arr[i].
					h = m/Mathf.Pow(baseSideOffset,2);
					(mountainData[i] as Array)[j] = (float.Parse(((mountainData[i] as Array)[baseSideOffset]).ToString()) + h*Mathf.Pow(j-baseSideOffset-2,2));
				}
			}
		}
		
		//downstream pipe generation code
		for(j=0; j< arrayWidth+2+1; j++)
		{
			for(i=0; i < sideDownOffset; i++)
			{
				if(j<=(baseSideOffset+2))
				{
					m = (float.Parse(((mountainData[sideDownOffset] as Array)[j]).ToString())+GUISettingss.maxLineHeight+heightOffset);
					h = -m/Mathf.Pow(sideDownOffset,2);
					(mountainData[i] as Array)[j] = (float.Parse(((mountainData[sideDownOffset] as Array)[j]).ToString()) + h*Mathf.Pow(sideDownOffset-i,2));
				}
				else
				{
					m = arr[i];
					h = m/Mathf.Pow(baseSideOffset,2);
					(mountainData[i] as Array)[j] = (float.Parse(((mountainData[i] as Array)[baseSideOffset]).ToString()) + h*Mathf.Pow(j-baseSideOffset-2,2));	
				}
			}
		}
		
		//upstream pipe generation code
		for(j=0; j< arrayWidth+2+1; j++)
		{
			for(i=arrayLength-sideDownOffset; i<arrayLength; i++)
			{
				if(j <= (baseSideOffset+2))
				{
					m = (float.Parse(((mountainData[arrayLength-sideDownOffset-1] as Array)[j]).ToString())+GUISettingss.maxLineHeight+heightOffset);
					h = -m/Mathf.Pow(sideDownOffset,2);
					(mountainData[i] as Array)[j] = (float.Parse(((mountainData[arrayLength-sideDownOffset-1] as Array)[j]).ToString()) + h*Mathf.Pow(i-arrayLength+sideDownOffset,2));
				}
				else
				{
					m = arr[i];
					h = m/Mathf.Pow(baseSideOffset,2);
					(mountainData[i] as Array)[j] = (float.Parse(((mountainData[i] as Array)[baseSideOffset]).ToString()) + h*Mathf.Pow(j-baseSideOffset-2,2));	
				}
			}
		}
	}
	
/*
 * Simple method for mesh generation
 */
	public virtual void GenerateMesh()
	{
		Mesh mesh = (GetComponent(typeof(MeshFilter)) as MeshFilter).mesh;
		
		//vertices array
		myMeshVertices = new Vector3[(arrayLength)*(arrayWidth+2+1)];
		int[] triangles = new int[((arrayLength)-1)*(arrayWidth+2+1-1)*6];
		Vector2[] uv = new Vector2[(arrayLength)*(arrayWidth+2+1)];
		
		// The step between columns comes from the spacing of the first two smoothed track points,
		// so the line needs at least two points.
		float w = (innerArray[1].x - innerArray[0].x);
		float lW = GUISettingss.lineWidth * mountainWidthFactor * (1f /(lineSmoothFactor+1f));
		
		float xx = innerArray[0].x-w*sideOffset;
		// The hill side starts at the scaled width times origBaseOffset (baseSideOffset+1 before
		// smoothing) on the negative z side.
		float zz = -mountainWidthFactor*GUISettingss.lineWidth*origBaseOffset;
		
		float slope1 = 0;
		float slope2 = 0;
		float slopeOut1 = 0;
		float slopeOut2 = 0;
		
		// The size assumes arrayLength > 2*sideDownOffset and arrayWidth > baseSideOffset+7;
		// otherwise the length is zero or negative and the allocation throws.
		canPlant = new bool[(arrayLength-2*sideDownOffset)*(arrayWidth-baseSideOffset-7)];
		
		float rowCount = (arrayLength-2*sideDownOffset);
		
		
		//filling the mesh and checking on angles for decoration planting
		for(int x=0; x<arrayLength;x++)
		{
			for(int z=0;z<arrayWidth+2+1;z++)
			{
				if(z > baseSideOffset+2)
				{
					// Hill vertices sit at index z*arrayLength+x, so the row (z) is the outer
					// stride; the triangle, UV, collider and decoration code all index the same
					// way and must match this layout.
					myMeshVertices[z*arrayLength+x] = new Vector3(xx+(x*w), float.Parse(((mountainData[x] as Array)[z]).ToString()),zz+((z + baseSideOffset - origBaseOffset -1) * GUISettingss.lineWidth * mountainWidthFactor * (1f/(lineSmoothFactor+1f))));
					if(z >= baseSideOffset+6 && z < arrayWidth-1 && x >= sideDownOffset && x < arrayLength-sideDownOffset)
					{
						slope1 = Mathf.Abs((float.Parse(((mountainData[x] as Array)[z]).ToString())-float.Parse(((mountainData[x-1] as Array)[z]).ToString()))/w);
						slope2 = Mathf.Abs((float.Parse(((mountainData[x+1] as Array)[z]).ToString())-float.Parse(((mountainData[x] as Array)[z]).ToString()))/w);
						slopeOut1 = Mathf.Abs((float.Parse(((mountainData[x] as Array)[z]).ToString())-float.Parse(((mountainData[x] as Array)[z-1]).ToString()))/lW);
						slopeOut2 = Mathf.Abs((float.Parse(((mountainData[x] as Array)[z+1]).ToString())-float.Parse(((mountainData[x] as Array)[z]).ToString()))/lW);
						
						slope1 = Mathf.Max(Mathf.Max(Mathf.Max(slope1,slope2),slopeOut1),slopeOut2);
						
						
						// canPlant holds one flag per hill cell from column baseSideOffset+6 and
						// row sideDownOffset on, at
						// (z-baseSideOffset-6)*rowCount+(x-sideDownOffset); GenerateDecorations
						// rebuilds this index and must stay in step.
						canPlant[(int)((z-baseSideOffset-6)*rowCount+(x-sideDownOffset))] = slope1 < this.maxSlope;
					}
				}
				else if( z < baseSideOffset)
				{
					// The inner slope and the centre columns do not use mountainWidthFactor, so
					// only the outer hills get wider with it.
					myMeshVertices[z*arrayLength+x] = new Vector3(xx+(x*w), float.Parse(((mountainData[x] as Array)[z]).ToString()) ,(zz/mountainWidthFactor)+(z * GUISettingss.lineWidth * (1f/(lineSmoothFactor+1f))));
				}
				else
				{
					myMeshVertices[z*arrayLength+x] = new Vector3(xx+(x*w), float.Parse(((mountainData[x] as Array)[z]).ToString()), (zz/mountainWidthFactor)+((z - baseSideOffset + origBaseOffset -1) * GUISettingss.lineWidth));
				}	
			}
		}

		
		//Triangulation
		int k=0;
		for(int x=0; x < (arrayLength-1); x++)
		{
			for(int z=0; z < (arrayWidth+2+1-1); z++)
			{
				triangles[k++]=z*arrayLength+x;
				triangles[k++]=(z+1)*arrayLength+x;
				triangles[k++]=z*arrayLength+x+1;
				
				triangles[k++]=(z+1)*arrayLength+x;
				triangles[k++]=(z+1)*arrayLength+x+1;
				triangles[k++]=z*arrayLength+x+1;
			}
		}
		
		
		//UV coodrinates
		float xStep = 1.0f/(arrayLength-1);
		float yStep = 1.0f/(arrayWidth+2+1-1);
		for(int x=0; x<arrayLength;x++)
		{
			for(int z=0;z<arrayWidth+2+1;z++)
			{
				uv[z*arrayLength+x] = new Vector2(x*xStep, z*yStep);
			}
		}
		
		// uses the main mesh object anyway for the gameplay mesh
		mesh.vertices = myMeshVertices;
		mesh.triangles = triangles;
		mesh.uv = uv;
		
		//Some pre-settings
		this.renderer.material = MeshMaterial;
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
		// Optimize may reorder vertices in the mesh, while myMeshVertices keeps the original order
		// that later code reads.
		mesh.Optimize();
		
		//Generating the inside mesh with low poly
		GenerateFlat();
	}
	
/*
 * Simple decoration generation code
 */
	public virtual void GenerateDecorations()
	{
		Transform t = this.transform, tin = null;
		int zi =0;
		int xi=0;
		int resultX = 0;
		int resultZ = 0;
		int decorationIndex = 0;
		int treeRatio = 5;
		int maxOffset = 10;
		
		int decoX = 6;
		int decoZ = 6;
		
		// This is the grid step for the decoration scan, with about six rows along and six columns
		// across the plantable area.
		int passX =  (int)(((arrayLength-2.0f*sideDownOffset)/(float)decoX));
		int passZ =  (int)(((float)(arrayWidth-7-baseSideOffset)/(float)decoZ));
		
		float rowCount = (arrayLength-2*sideDownOffset);
		
		int obCounter=0, l;
		for(zi=sideDownOffset; zi<arrayLength-sideDownOffset; zi += passX)
		{
			obCounter++;
			l=0;
			for(xi=baseSideOffset+6; xi<arrayWidth-1; xi+=passZ)
			{
				l++;
				decorationIndex =	Random.Range(0,decorations.Length);
				// Rows shift at random by up to maxOffset, and odd columns get an extra third of
				// maxOffset, so the grid does not look regular.
				resultZ = zi+Random.Range((zi-maxOffset)<=0 ? 0:-maxOffset,maxOffset)+ (xi%2 != 0 ? maxOffset/3 : 0);
				resultX = xi+Random.Range((xi-1)<=0 ? 0:-1,1);
				
				var cellIndex =((int)((resultX-baseSideOffset-6)*rowCount+(resultZ- sideDownOffset)));
				
				//style code for level loading screen
				if(l > 4 && obCounter > 2 && obCounter < 6)
				{
					// Part of the grid is left empty on purpose and is marked in the code as
					// styling for the loading screen.
					continue;
				}
				
				// The bounds check guards canPlant against the random shifts, which can push the
				// index out of range.
				if(cellIndex > 0 && cellIndex < canPlant.Length)
				{
					if(canPlant[(int)((resultX-baseSideOffset-6)*rowCount+(resultZ- sideDownOffset))]
					   && Random.Range(1,10) < treeRatio)
					{
						tin = Instantiate(decorations[decorationIndex]) as Transform;
						tin.parent = t;
						tin.localPosition = myMeshVertices[resultX*arrayLength+resultZ];
						tin.localScale = Vector3.one*Random.Range(30f,50f);
						tin.localRotation = Quaternion.Euler(0f, Random.Range(0,360),0f);
						plantsArr.Add(tin);
					}
					// dunes storms if the tree wont fit
					else
					{
						tin = Instantiate(storm) as Transform;
						tin.parent = t;
						tin.localPosition = myMeshVertices[resultX*arrayLength+resultZ]+ new Vector3(0.0f, 10.0f, 0.0f);
						tin.localScale = Vector3.one*Random.Range(100f,200f);
						// In night mode the storms are darkened through the shader's _TintColor.
						if(GUISettingss.nightMode)tin.gameObject.renderer.material.SetColor("_TintColor",new Color(0.24f,0.24f,0.24f,0.16f));
						plantsArr.Add(tin);
					}
				}
			}
		}

		tin = Instantiate(pyramid) as Transform;
		tin.parent = t;
		tin.localPosition = new Vector3(0, pondHeight-50.0f,4700.0f);
		tin.localRotation = Quaternion.Euler(0f, Random.Range(0,360),0f);
		
		// canPlant is only valid for one pass; GenerateMesh builds it again.
		canPlant = null;
	}

/*
 * Generation of the trespass prevention colliders - first time in this script
 */
	public virtual void GenerateCollider()
	{
		Vector3 prevPoint = new Vector3();
		Vector3 currPoint = new Vector3();
		Vector3 dx = new Vector3();
		float angle;
		float width;
		
		myColliderObj = (new GameObject("ColliderContainer")).transform;
		myColliderObj.parent = this.transform.parent;
		myColliderObj.position = Vector3.zero;
		
		// Each box follows one segment along column baseSideOffset, the inner edge of the track,
		// and it skips myColliderOffset rows at each end. The loop reads i+1, so it needs
		// myColliderOffset >= 1.
		for(int i=myColliderOffset-1; i<arrayLength-myColliderOffset+1; i++)
		{
			//load the points for finding the distance between them
			prevPoint = myMeshVertices[baseSideOffset*arrayLength+i];
			currPoint = myMeshVertices[baseSideOffset*arrayLength+i+1];
			dx = (currPoint-prevPoint);
			width = dx.magnitude;
			// The z component is set after the length is taken, so the depth does not change the
			// box width and only shifts the centre point.
			dx.z = 200;
			// This constant converts radians to degrees, so the box rolls around z to match the
			// slope of the segment.
			angle = 57.29578f * Mathf.Atan2(dx.y,dx.x);
			dx = prevPoint + (dx*0.5f);
			//create the collieders
			intCubeCol = (GameObject)Instantiate(cubeCol,dx,Quaternion.Euler(0,0,angle));
			// Moving the box 12.5 units along its local up axis lowers it beneath the surface.
			intCubeCol.transform.position = intCubeCol.transform.position - intCubeCol.transform.up*12.5f;
			intCubeCol.transform.parent = myColliderObj.transform;
			Vector3 colScale = intCubeCol.transform.localScale;
			colScale.x = width;
			intCubeCol.transform.localScale = colScale;
			(intCubeCol.GetComponent(typeof(BoxCollider)) as BoxCollider).material = physMaterial;
		}
	}
	
/*
 * Method for blendmap creation based on terrain gradient
 */
	public virtual void CreateSecondBlendmap()
	{
		// Each terrain cell is 3x6 texels, so the texture width and height follow the vertex grid.
		blendTexture = new Texture2D((arrayLength)*3,(arrayWidth+2)*6);
		
		int i=0;
		int j=0;
		
		float fractalM = 6.28f;
		float fractalH = 0.58f;
		float fractalO = 8.319f;
		float fractalOffset = 1.04f;
		float fractalScale = 0.09f;
		
		perlin = new Perlin ();
		fractal = new FractalNoise (fractalH,fractalM,fractalO,perlin);
		
		float mz = 0;
		int x = 0,z=0;
		int bz=0;
		int bzz=0;
		Color col = new Color(1.0f,1.0f,1.0f,1.0f);
		float mo = 0;
		float t=0;
		
		//filling of the blendmap
		for(i=0; i<arrayLength;i++)
		{
			for(j=0;j<arrayWidth+2;j++)
			{	
				if(j>=baseSideOffset+2)
				{
					mz = float.Parse(((mountainData[i] as Array)[j]).ToString()) - float.Parse(((mountainData[i] as Array)[j-1]).ToString());
					// The alpha follows the height step between columns and is capped at 1 for
					// steps above 50.
					if(!(Mathf.Abs(mz) > 50))
					{
						for(x=bz;x<bz+3;x++)
						{
							for(z=bzz;z<bzz+6;z++)
							{
								col = new Color(1.0f,1.0f,1.0f,Mathf.Abs(mz)/50);
								blendTexture.SetPixel(x,z,col);
							}
						}
					}
					else
					{
						for(x=bz;x<bz+3;x++)
						{
							for(z=bzz;z<bzz+6;z++)
							{
								col = new Color(1.0f,1.0f,1.0f,1.0f);
								blendTexture.SetPixel(x,z,col);
							}
						}
					}
				}
				else if (j < baseSideOffset)
				{
					for(x=bz;x<bz+3;x++)
					{
						for(z=bzz;z<bzz+6;z++)
						{
							// Time.deltaTime is the same during this one loop, so the noise shift
							// is the same for the whole texture.
							mo = Time.deltaTime;
							t=fractal.HybridMultifractal(x*fractalScale+mo*0.6f,z*fractalScale+mo*0.6f,fractalOffset)*0.3f;
							col = new Color(1.0f,1.0f,1.0f,t);
							blendTexture.SetPixel(x,z,col);
						}
					}
				}
				else
				{
					for(x=bz;x<bz+3;x++)
					{
						for(z=bzz;z<bzz+6;z++)
						{
							col = new Color(1.0f,1.0f,1.0f,1.0f);
							blendTexture.SetPixel(x,z,col);
						}
					}
				}
				bzz+=6;
			}
			bz+=3;
			bzz=0;
		}
		blendTexture.Apply();
		//assigning the texture to the shader
		this.renderer.material.SetTexture("_BlendMap1",blendTexture);
	}
	
/*
 * Method for creating a trackmap - the one with the racline
 */
	public virtual void CreateTrackmap()
	{
		// Each cell is 10x20 texels. The alpha is zero only for the two columns at baseSideOffset.
		trackTexture = new Texture2D((arrayLength)*10,(arrayWidth+2)*20);
		
		float alpha = 0;
		int i=0;
		int j=0;
		int x=0,z=0;
		int bz=0;
		int bzz=0;
		
		//Black and white
		for(i=0; i<arrayLength;i++)
		{
			for(j=0;j<arrayWidth+2;j++)
			{	
				alpha = 1.0f;
				if(j == baseSideOffset || j ==baseSideOffset+1)
				{
					alpha = 0;	
				}
				for(x=bz;x<bz+10;x++)
				{
					for(z=bzz;z<bzz+20;z++)
					{
						trackTexture.SetPixel(x,z,new Color(1.0f,1.0f,1.0f,alpha));
					}
				}
				bzz+=20;
			}
			bz+=10;
			bzz=0;
		}
		trackTexture.Apply();
		this.renderer.material.SetTexture("_TrackMap",trackTexture);
	}

/*
 * Simple method to create the inside low poly mesh as a flat square
 */	
	public virtual void GenerateFlat()
	{
		flatInside = new GameObject();
		flatInside.name = "FlatInside";
		flatInside.transform.parent = transform;
		flatInside.transform.localPosition = Vector3.zero;
		
		
		Mesh inMesh = new Mesh();
		Vector3[] vertices = new Vector3[arrayLength*2];
		int[] triangles = new int[(arrayLength-1)*1*6];
		Vector2[] uv = new Vector2[arrayLength*2];
		
		for(int x=0;x<arrayLength;x++)
		{
			for(int z=0;z<2;z++)
			{
				if(z==0)
				{
					vertices[x] = myMeshVertices[x];
					// The bottom edge takes x from row 0 of the hill mesh and z from the raceline
					// column, and it is pushed down to -3000, which closes the space under the
					// track.
					vertices[x].z = myMeshVertices[baseSideOffset*arrayLength+x].z;
					vertices[x].y = -3000;
				}
				else
				{
					vertices[arrayLength+x] = myMeshVertices[baseSideOffset*arrayLength+x];
				}
			}
		}
		
		int k=0;
		
		//Triangulate
		for(int x=0; x < (arrayLength-1); x++)
		{
			for(int z=0; z < 1; z++)
			{
				triangles[k++]=z*arrayLength+x;
				triangles[k++]=(z+1)*arrayLength+x;
				triangles[k++]=z*arrayLength+x+1;
				
				triangles[k++]=(z+1)*arrayLength+x;
				triangles[k++]=(z+1)*arrayLength+x+1;
				triangles[k++]=z*arrayLength+x+1;

			}
		}
		
		float xStep = 1.0f/(arrayLength-1);
		float yStep = 1;
		
		for(int x=0; x<arrayLength;x++)
		{
			for(int z=0;z<2;z++)
			{
				uv[z*arrayLength+x] = new Vector2(x*xStep, z*yStep);
			}
		}
		
		inMesh.vertices = vertices;
		inMesh.triangles = triangles;
		inMesh.uv = uv;
		
		//Some pre-settings
		inMesh.RecalculateNormals();
		inMesh.RecalculateBounds();
		(flatInside.AddComponent(typeof(MeshFilter)) as MeshFilter).mesh = inMesh;
		MeshRenderer mRend = (flatInside.AddComponent(typeof(MeshRenderer)) as MeshRenderer);
		mRend.material = insideMaterial;
		mRend.castShadows = false;
		mRend.receiveShadows = false;
	}
}
