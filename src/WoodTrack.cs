/*
 * Builds a raised track from the current track points. The points are padded and smoothed into a
 * five-column height grid, which becomes a two-submesh mesh with tangents, a chain of box
 * colliders along its top edge, and support blocks and ramps stacked beneath it. ActivateTerrain
 * runs these steps in a fixed order because each one reads state the previous one fills:
 * sideOffset, arrayLength, mountainData and MeshVertices. DeactivateTerrain clears both meshes,
 * destroys the collider container and objects tagged TerrainObject, and restores sideOffset so the
 * next activation starts from the inspector value. Start must run before any activation, since it
 * records origSideOffset and creates the Supports child that the pillars and teardown use.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class WoodTrack : MonoBehaviour {
	
	
	/// <summary>
	/// Prefab holding a BoxCollider, cloned once per grid row segment by GenerateCollider.
	/// </summary>
	public GameObject cubeCol;
	public GameObject cubeElement;
	public GameObject rampElement;
	public float trackHeightOffset;
	public float minRampHeight;
	/// <summary>
	/// Used to grow sideOffset and to map unsmoothed track indices onto grid rows, as index times
	/// lineSmoothFactor+1.
	/// </summary>
	public int lineSmoothFactor;
	/// <summary>
	/// Rows of padding before and after the track. Create2DArray grows it in place and
	/// DeactivateTerrain restores it from origSideOffset.
	/// </summary>
	public int sideOffset;
	public Material[] MeshMaterials;
	public PhysicMaterial physMaterial;
	/// <summary>
	/// GenerateDecorations picks indices 0 to 4, so at least five entries are needed.
	/// </summary>
	public Transform[] clouds;
	
	

	
	private GameObject intCubeCol;
    
    
    
    /// <summary>
    /// Smoothed track points, set by Create2DArray, read by GenerateMesh, and released at the end
    /// of ActivateTerrain.
    /// </summary>
    private Vector3[] innerArray;
	private bool isActive = false;

    
    
    /// <summary>
    /// Extra rows, from 1 to 4, appended so that arrayLength minus one is a multiple of four.
    /// </summary>
    private int arrayOffset;
    
    
    
    
    private GameObject tempElement;

    
    
    private int numOfFloors;
    private float rampOffset;
    
    private float origSideOffset;

    /// <summary>
    /// Holds arrayLength rows of arrayWidth boxed heights; every read goes back through ToString
    /// and parseFloat.
    /// </summary>
    private UnityScript.Lang.Array mountainData;
    private int arrayLength;
    private int arrayWidth;
    private GameObject supports;
    /// <summary>
    /// Its parent is this object's parent rather than this object, so it has to be destroyed
    /// explicitly on deactivation.
    /// </summary>
    private Transform myColliderObj;

    
    /// <summary>
    /// Set once the first support block lends its material to Supports, and never reset.
    /// </summary>
    private bool isMaterialAssigned = false;

	/// <summary>
	/// Grid vertices in column-major order, kept so GenerateCollider can walk the top front edge.
	/// </summary>
	private Vector3[] MeshVertices;
	
	
	
	
	
	
	/// <summary>
	/// True while sideOffset holds the grown value.
	/// </summary>
	private bool hasChanged = false;

	/// <summary>
	/// Records the inspector sideOffset before any activation grows it, and makes sure both this
	/// object and the new Supports child can hold and draw a mesh.
	/// </summary>
	public virtual void Start (){
		origSideOffset = sideOffset;
		
		if(!this.GetComponent(typeof(MeshFilter))) this.gameObject.AddComponent(typeof(MeshFilter));
		if(!this.GetComponent(typeof(MeshRenderer))) this.gameObject.AddComponent("MeshRenderer");
		
		supports = new GameObject ("Supports");
		supports.transform.parent = this.transform;
		supports.transform.localPosition = Vector3.zero;
		
		supports.AddComponent(typeof(MeshFilter));
		supports.AddComponent("MeshRenderer");
    }

    public virtual void ActivateTerrain (){
    	isActive = true;
		Create2DArray();
		PrepareTrack();
		GenerateMesh();
		// Clouds are only added in the Game level. The collider is built inside GenerateMesh, and
		// pillars come last because they read mountainData, which outlives innerArray.
		if(Application.loadedLevelName == "Game" ) GenerateDecorations();
		
		AddTrackPillars();
		innerArray = null;
	}

    public virtual void DeactivateTerrain (){
    	isActive = false;
    	// The hasChanged reset runs whether or not the restore did.
    	if(hasChanged == true) sideOffset = (int)origSideOffset; hasChanged = false;
    	((MeshFilter)this.GetComponent(typeof(MeshFilter))).mesh.Clear();
    	((MeshFilter)supports.GetComponent(typeof(MeshFilter))).mesh.Clear();
    	
    	// Every object with this tag is destroyed, wherever it sits in the hierarchy.
    	GameObject[] objects = GameObject.FindGameObjectsWithTag("TerrainObject");
    	for(int i = 0; i < objects.Length; i++) Destroy(objects[i]);
    	
    	
     	if(myColliderObj != null) Destroy(myColliderObj.gameObject);
    }

    public virtual void Create2DArray (){
        
        UnityScript.Lang.Array inArr = new UnityScript.Lang.Array();
		
		// Padding scales with smoothing: sideOffset 3 with lineSmoothFactor 2 becomes 3 + 2*2 = 7.
		// A second call without DeactivateTerrain in between grows it again from the grown value.
		sideOffset += (sideOffset - 1) * lineSmoothFactor; hasChanged = true;
        
        innerArray = Smoother.SmoothArray(GUISettingss.currentTrackPoints, lineSmoothFactor);

		// Rounds the row count up so arrayLength-1 is a multiple of four. For example, 30 points
		// with sideOffset 7 give 44, offset 0 becomes 1, so 45 rows; a total of 46 would give
		// offset 3 and 49 rows.
		arrayLength = innerArray.Length + sideOffset*2;
		arrayOffset = arrayLength%4;
		if(arrayOffset > 0)arrayOffset = 4-arrayOffset;
		arrayOffset ++;
		arrayLength += arrayOffset;
		arrayWidth = 5;
        
		
		
		
		
		
		
        for(int i = 0; i < arrayLength; i++){
            inArr[i] = new UnityScript.Lang.Array();
            for(int j = 0; j < arrayWidth; j++){
            	((UnityScript.Lang.Array)inArr[i])[j] = (float)0;
            	
            	// Leading padding rows copy the first height into every column. Trailing rows,
            	// from index innerArray.Length+sideOffset-1 on, copy the last height. Track rows
            	// fill only columns 1 and 2, leaving 0, 3 and 4 at zero for PrepareTrack.
            	if(i < sideOffset)((UnityScript.Lang.Array)inArr[i])[j] = innerArray[0].y;
				else if(i >= arrayLength-sideOffset-arrayOffset-1)((UnityScript.Lang.Array)inArr[i])[j] = innerArray[innerArray.Length-1].y;
				else if((j == 1 || j == 2) && i >= sideOffset) ((UnityScript.Lang.Array)inArr[i])[j] = innerArray[i-sideOffset].y; 
            }   
        }
        
        mountainData = inArr;
    }

    /// <summary>
    /// Derives the other columns from the track heights: column 0 sits 20 below column 1, column 3
    /// sits 20 below column 2, and column 4 repeats column 1. A row of height 50 becomes 30, 50,
    /// 50, 30, 50.
    /// </summary>
    public virtual void PrepareTrack (){
    	
		for(int i = 0; i < arrayLength; i ++){
			((UnityScript.Lang.Array)mountainData[i])[0] = UnityBuiltins.parseFloat(((UnityScript.Lang.Array)mountainData[i])[1].ToString())-20;
			
			
			
			
    		((UnityScript.Lang.Array)mountainData[i])[3] = UnityBuiltins.parseFloat(((UnityScript.Lang.Array)mountainData[i])[2].ToString())-20;
    		((UnityScript.Lang.Array)mountainData[i])[4] = UnityBuiltins.parseFloat(((UnityScript.Lang.Array)mountainData[i])[1].ToString());
		}
	}

	public virtual void GenerateMesh(){
		
		Mesh theMesh = ((MeshFilter)this.GetComponent(typeof(MeshFilter))).mesh;
		MeshVertices = new Vector3[arrayLength*arrayWidth];
		int[] theTris = new int[(arrayLength-1)*(arrayWidth-1)*3];
		int[] triSlope = new int[(arrayLength-1)*(arrayWidth-1)*3];
		Vector2[] theUVs = new Vector2[arrayLength*arrayWidth];
		// Assumes evenly spaced smoothed points, since the x step comes from the first two. The
		// grid starts sideOffset steps before the first point so padding rows keep the same
		// spacing.
		float xIncrement = innerArray[1].x-innerArray[0].x;
		
		float currentX = innerArray[0].x-xIncrement*(sideOffset);
		float inZ = GUISettingss.lineWidth*-1;
		
		
		
		for(int y = 0; y < arrayLength; y++){
			
			for(int x = 0; x < arrayWidth; x++){
				
				// The vertex for row y, column x lives at x*arrayLength+y. Columns 0, 1 and 4 sit
				// at z = -lineWidth and columns 2 and 3 at +lineWidth, so each cross-section runs
				// lower front, top front, top back, lower back, then back to top front.
				if(x < 2 || x == 4) MeshVertices[x*arrayLength+y] = new Vector3(currentX+y*xIncrement, UnityBuiltins.parseFloat(((UnityScript.Lang.Array)mountainData[y])[x].ToString()) ,inZ);
				else MeshVertices[x*arrayLength+y] = new Vector3(currentX+y*xIncrement, UnityBuiltins.parseFloat(((UnityScript.Lang.Array)mountainData[y])[x].ToString()) ,inZ+GUISettingss.lineWidth*2);
				
			}
		}
		
		int index = 0;
		int slopeIndex = 0;
		// Each row pair yields four quads of two triangles each. Column pairs 0-1 and 2-3 go to
		// submesh 0 and pairs 1-2 and 3-4 to submesh 1, so both index arrays fill exactly 12
		// entries per row.
		for(int y = 0; y < arrayLength-1; y++){
			for(int x = 0; x < arrayWidth-1; x++){
				if(x%2 == 0){
					theTris[index++] = x*arrayLength+y;
					theTris[index++] = (x+1)*arrayLength+y;
					theTris[index++] = x*arrayLength+y+1;
					theTris[index++] = (x+1)*arrayLength+y;
					theTris[index++] = (x+1)*arrayLength+y+1;
					theTris[index++] = x*arrayLength+y+1;
					
					
				}else{
					triSlope[slopeIndex++] = x*arrayLength+y;
					triSlope[slopeIndex++] = (x+1)*arrayLength+y;
					triSlope[slopeIndex++] = x*arrayLength+y+1;
					
					triSlope[slopeIndex++] = (x+1)*arrayLength+y;
					triSlope[slopeIndex++] = (x+1)*arrayLength+y+1;
					triSlope[slopeIndex++] = x*arrayLength+y+1;
   				}
			}
		}
				
		// u runs from 0 to 1 along the rows and v steps a quarter per column, so every triangle
		// has non-zero UV area, which RecalculateTangents divides by.
		float tU = 1.0f/(arrayLength-1);
		float tV = 1.0f/(arrayWidth-1);
		for(int x = 0; x < arrayLength; x++){
			for(int y = 0; y < arrayWidth; y++){
				theUVs[y*arrayLength+x] = new Vector2(x*tU,y*tV);
			}
		}

		theMesh.vertices = MeshVertices;
		
		
		
		this.renderer.materials = MeshMaterials;
		
		
		
	
		// Two submeshes, drawn with the first two entries of MeshMaterials.
		theMesh.subMeshCount = 2;
		theMesh.SetTriangles(theTris, 0);
		theMesh.SetTriangles(triSlope, 1);
		
		theMesh.uv = theUVs;
		
		// Normals and UVs must be on the mesh before RecalculateTangents, which reads both back
		// from it.
		theMesh.RecalculateNormals();
		RecalculateTangents(theMesh);
		
		theMesh.RecalculateBounds();
		
		// Relies on MeshVertices as filled above.
		GenerateCollider();
	}
	
	/// <summary>
	/// Spawns five clouds, each from a random prefab among the first five, in bands centred on x
	/// -15000, -5000, 5000, 15000 and 25000. The clones have no parent, so localPosition is their
	/// world position. In night mode each gets a darker, translucent _TintColor on its own material
	/// instance.
	/// </summary>
	public virtual void GenerateDecorations (){
					
    	Transform cloudContainer = this.transform; Transform cloud = null;

		cloud = Instantiate(clouds[Random.Range(0, 5)]) as Transform;
		cloud.localPosition = new Vector3(Random.Range(-16000, -14000),Random.Range(-4000, 4000),Random.Range(4000, 10000)); 
		if(GUISettingss.nightMode) cloud.gameObject.renderer.material.SetColor("_TintColor", new Color(0.4f, 0.38f, 0.4f, 0.4f)); 
		
		cloud = Instantiate(clouds[Random.Range(0, 5)]) as Transform;
		cloud.localPosition = new Vector3(Random.Range(-6000, -4000),Random.Range(-3000, 4000),Random.Range(6000, 10000)); 
		if(GUISettingss.nightMode) cloud.gameObject.renderer.material.SetColor("_TintColor", new Color(0.4f, 0.38f, 0.4f, 0.4f));
		
		cloud = Instantiate(clouds[Random.Range(0, 5)]) as Transform;
		cloud.localPosition = new Vector3(Random.Range(4000, 6000),Random.Range(-4000, 4000),Random.Range(4000, 10000)); 
		if(GUISettingss.nightMode) cloud.gameObject.renderer.material.SetColor("_TintColor", new Color(0.4f, 0.38f, 0.4f, 0.4f));
		
		cloud = Instantiate(clouds[Random.Range(0, 5)]) as Transform;
		cloud.localPosition = new Vector3(Random.Range(14000, 16000),Random.Range(-4000, 4000),Random.Range(4000, 10000)); 
		if(GUISettingss.nightMode) cloud.gameObject.renderer.material.SetColor("_TintColor", new Color(0.4f, 0.38f, 0.4f, 0.4f));
		
		cloud = Instantiate(clouds[Random.Range(0, 5)]) as Transform;
		cloud.localPosition = new Vector3(Random.Range(24000, 26000),Random.Range(-4000, 4000),Random.Range(4000, 10000)); 
		if(GUISettingss.nightMode) cloud.gameObject.renderer.material.SetColor("_TintColor", new Color(0.4f, 0.38f, 0.4f, 0.4f));
	}
	
	/// <summary>
	/// Lays one box along each segment of column 1 (index arrayLength+x), the top front edge.
	/// Example: from (0,10) to (10,20) gives length 14.14 and angle 45°, centred at (5,15). Setting
	/// dx.z to 200 before halving pushes the centre 100 toward the back without changing the angle,
	/// which uses only y and x.
	/// </summary>
	public virtual void GenerateCollider (){	
		Vector3 nPos = new Vector3();
		Vector3 nOPos = new Vector3();
		Vector3 dx = new Vector3();
		float nRotAngle = 0;
		float nLength = 0;
		// Each call creates a new container and overwrites myColliderObj, so DeactivateTerrain
		// destroys only the latest one.
		myColliderObj = new GameObject("ColliderContainer").transform;
		myColliderObj.transform.parent = this.transform.parent;
		myColliderObj.transform.position = Vector3.zero;
		
		for(int x = 0; x < arrayLength-1; x++){
			nOPos = MeshVertices[arrayLength+x];
			nPos = MeshVertices[arrayLength+x+1];
			
			dx = nPos - nOPos;
			nLength = dx.magnitude;
		    dx.z = 200;
			nRotAngle = Mathf.Atan2(dx.y, dx.x) * Mathf.Rad2Deg;
			dx = nOPos + dx * 0.5F;
			
			intCubeCol = (GameObject)Instantiate(cubeCol, dx, Quaternion.Euler(0, 0, nRotAngle));
			// Drops each box 12.5 along its own tilted up axis, then stretches its x scale to the
			// segment length.
			intCubeCol.transform.position -= intCubeCol.transform.up * 12.5f;
	        intCubeCol.transform.parent = myColliderObj.transform;
	        Vector3 colScale = intCubeCol.transform.localScale;
	        colScale.x = nLength;
	        intCubeCol.transform.localScale = colScale;
	        
	        
	        
			intCubeCol.GetComponent<BoxCollider>().material = physMaterial;
		}
	}
	
	public virtual void AddTrackPillars(){
		float tempSlope = 0;
		float tempHeight = 0;
		// Uses the unsmoothed points and origSideOffset, because i counts unsmoothed, padded
		// points, stepping by four from 2.
		float xIncrement = GUISettingss.currentTrackPoints[1].x-GUISettingss.currentTrackPoints[0].x;
		
		float currentX = GUISettingss.currentTrackPoints[0].x-xIncrement*origSideOffset;
		bool slopeChanging;
		for(int i = 2; i < (int)(GUISettingss.currentTrackPoints.Length + (origSideOffset*2))-2; i += 4){
		
    		// Average rise per point over the four steps from i-2 to i+2.
    		tempSlope = (UnityBuiltins.parseFloat(((UnityScript.Lang.Array)mountainData[(i+2)*(lineSmoothFactor+1)])[1].ToString())-UnityBuiltins.parseFloat(((UnityScript.Lang.Array)mountainData[(i-2)*(lineSmoothFactor+1)])[1].ToString()))/xIncrement/4;
    		// Blocks are counted down from the track: height 100, maxLineHeight 200,
    		// trackHeightOffset 20 and blockSize 80 give 320/80 = 4, truncated.
    		numOfFloors = (int)((UnityBuiltins.parseFloat(((UnityScript.Lang.Array)mountainData[i*(lineSmoothFactor+1)])[1].ToString()) + GUISettingss.maxLineHeight + trackHeightOffset) / GUISettingss.blockSize);
		
    		slopeChanging = IsSlopeChanging(i);//checks if the next and previous positions are changing the slope
    		
    		// A ramp is placed where the rise over one block reaches minRampHeight. With blockSize
    		// 80 and slope 0.5, rampOffset is -40, so the ramp sits 9 below the track (-4+13) and
    		// the blocks start a further 40 lower.
    		if(GUISettingss.blockSize * Mathf.Abs(tempSlope) >= minRampHeight){
    			rampOffset = -GUISettingss.blockSize * Mathf.Abs(tempSlope);
    			tempHeight = rampOffset*0.1f+13;
    			// At i equal to 10 no ramp is made, yet the ramp values of rampOffset and
    			// tempHeight still shift the blocks. Where the slope changes direction, the blocks
    			// instead drop 120 with no ramp.
    			if(i != 10 && slopeChanging == false){
					tempElement = (GameObject)Instantiate(rampElement, new Vector3(currentX+i*xIncrement, UnityBuiltins.parseFloat(((UnityScript.Lang.Array)mountainData[i*(lineSmoothFactor+1)])[1].ToString())-tempHeight, 0), Quaternion.identity);
					tempElement.transform.parent = supports.transform;
					// Ramps on a slope at or below zero are turned 180° about y; their height
					// scale follows the slope.
					if(tempSlope <= 0){
						Vector3 rampAngles = tempElement.transform.eulerAngles;
						rampAngles.y = 180;
						tempElement.transform.eulerAngles = rampAngles;
					}
					tempElement.transform.localScale = new Vector3(160, 160*Mathf.Abs(tempSlope), 150);
				}else if( i != 10){
					if(slopeChanging == true){ rampOffset = 0; tempHeight = 120;}
				}
    		}else{
    			rampOffset = 0;
    			// On gentle stretches the blocks start 11 below the track, or 120 below where the
    			// slope changes direction.
    			tempHeight = (slopeChanging== false ?  11: 120);
    		}
    		
    		
    		
    		// Blocks stack downward one blockSize apart.
    		for(int q = 0; q < numOfFloors; q++){
				tempElement = (GameObject)Instantiate(cubeElement, new Vector3(currentX+i*xIncrement, UnityBuiltins.parseFloat(((UnityScript.Lang.Array)mountainData[i*(lineSmoothFactor+1)])[1].ToString())-tempHeight+rampOffset-GUISettingss.blockSize*q, 0), Quaternion.identity);
				tempElement.transform.localScale = new Vector3(160,160,150);
				tempElement.transform.parent = supports.transform;
				
				
				// Supports borrows the material of the first block's child named Cube, for use on
				// the merged mesh.
				if(!isMaterialAssigned){
				    supports.renderer.material = tempElement.transform.Find("Cube").renderer.material;   
				    isMaterialAssigned = true;
				}
			}
    	}
	}
    
    /// <summary>
    /// Compares the five heights at pos-2 through pos+2. It returns false when they never rise or
    /// never fall, so a flat run is also false, and true otherwise: 10, 8, 8, 5, 3 gives false,
    /// while 10, 12, 9, 9, 9 gives true.
    /// </summary>
    public virtual bool IsSlopeChanging (int pos){
    	int tRampLineSpacing = lineSmoothFactor+1;
    	if(
    	(UnityBuiltins.parseFloat(((UnityScript.Lang.Array)mountainData[(pos-2)*tRampLineSpacing])[1].ToString()) >= UnityBuiltins.parseFloat(((UnityScript.Lang.Array)mountainData[(pos-1)*tRampLineSpacing])[1].ToString())) &&
    	(UnityBuiltins.parseFloat(((UnityScript.Lang.Array)mountainData[(pos-1)*tRampLineSpacing])[1].ToString()) >= UnityBuiltins.parseFloat(((UnityScript.Lang.Array)mountainData[(pos)*tRampLineSpacing])[1].ToString())) &&
    	(UnityBuiltins.parseFloat(((UnityScript.Lang.Array)mountainData[(pos)*tRampLineSpacing])[1].ToString()) >= UnityBuiltins.parseFloat(((UnityScript.Lang.Array)mountainData[(pos+1)*tRampLineSpacing])[1].ToString())) &&
    	(UnityBuiltins.parseFloat(((UnityScript.Lang.Array)mountainData[(pos+1)*tRampLineSpacing])[1].ToString()) >= UnityBuiltins.parseFloat(((UnityScript.Lang.Array)mountainData[(pos+2)*tRampLineSpacing])[1].ToString()))
    	){ return false;
    	}else if(
    	(UnityBuiltins.parseFloat(((UnityScript.Lang.Array)mountainData[(pos-2)*tRampLineSpacing])[1].ToString()) <= UnityBuiltins.parseFloat(((UnityScript.Lang.Array)mountainData[(pos-1)*tRampLineSpacing])[1].ToString())) &&
    	(UnityBuiltins.parseFloat(((UnityScript.Lang.Array)mountainData[(pos-1)*tRampLineSpacing])[1].ToString()) <= UnityBuiltins.parseFloat(((UnityScript.Lang.Array)mountainData[(pos)*tRampLineSpacing])[1].ToString())) &&
    	(UnityBuiltins.parseFloat(((UnityScript.Lang.Array)mountainData[(pos)*tRampLineSpacing])[1].ToString()) <= UnityBuiltins.parseFloat(((UnityScript.Lang.Array)mountainData[(pos+1)*tRampLineSpacing])[1].ToString())) &&
    	(UnityBuiltins.parseFloat(((UnityScript.Lang.Array)mountainData[(pos+1)*tRampLineSpacing])[1].ToString()) <= UnityBuiltins.parseFloat(((UnityScript.Lang.Array)mountainData[(pos+2)*tRampLineSpacing])[1].ToString()))
    	){
    		return false;
    	}return true;
    } 
    
	/// <summary>
	/// Bakes every MeshFilter under Supports, its own included, into one new mesh on Supports using
	/// each filter's world matrix. It hides the source renderers, then turns Supports' renderer
	/// back on.
	/// </summary>
	public virtual void MergeMeshes (){
		Component[] theMeshes = supports.gameObject.GetComponentsInChildren(typeof(MeshFilter));
		UnityScript.Lang.Array combineList = new UnityScript.Lang.Array();
        CombineInstance tempIns = new CombineInstance();
		foreach(MeshFilter t in theMeshes){
			tempIns = new CombineInstance();
			tempIns.mesh = t.sharedMesh;
			tempIns.transform = t.transform.localToWorldMatrix;
			combineList.Push(tempIns);
			t.renderer.enabled = false; 
		}
		CombineInstance[] combineArray = (CombineInstance[])combineList.ToBuiltin(typeof(CombineInstance));
		((MeshFilter)supports.GetComponent(typeof(MeshFilter))).mesh = new Mesh();
		((MeshFilter)supports.GetComponent(typeof(MeshFilter))).mesh.CombineMeshes(combineArray);
		supports.renderer.enabled = true;
	}
	
	/// <summary>
	/// Accumulates per-vertex tangent (sdir) and bitangent (tdir) directions from each triangle's
	/// position and UV edges, then orthonormalizes each tangent against the vertex normal.
	/// </summary>
	public virtual void RecalculateTangents (Mesh theMesh){
		int theVertexCount = theMesh.vertexCount;
		Vector3[] vertices = theMesh.vertices;
		Vector3[] normals = theMesh.normals;
		Vector2[] texcoords = theMesh.uv;
		int[] triangles = theMesh.triangles;
		int triangleCount = triangles.Length / 3;
		Vector4[] tangents = new Vector4[theVertexCount];
		Vector3[] tan1 = new Vector3[theVertexCount];
		Vector3[] tan2 = new Vector3[theVertexCount];
		int tri = 0;
		for (int i = 0; i < (triangleCount); i++) {
			int i1 = triangles[tri];
			int i2 = triangles[(tri + 1)];
			int i3 = triangles[(tri + 2)];
			Vector3 v1 = vertices[i1];
			Vector3 v2 = vertices[i2];
			Vector3 v3 = vertices[i3];
			Vector2 w1 = texcoords[i1];
			Vector2 w2 = texcoords[i2];
			Vector2 w3 = texcoords[i3];
			float x1 = (v2.x - v1.x);
			float x2 = (v3.x - v1.x);
			float y1 = (v2.y - v1.y);
			float y2 = (v3.y - v1.y);
			float z1 = (v2.z - v1.z);
			float z2 = (v3.z - v1.z);		
			float s1 = (w2.x - w1.x);
			float s2 = (w3.x - w1.x);
			float t1 = (w2.y - w1.y);
			float t2 = (w3.y - w1.y);
			// Reciprocal of the triangle's UV determinant.
			float triArea = (1.0f / (s1 * t2 - s2 * t1));
			Vector3 sdir = new Vector3((t2 * x1 - t1 * x2) * triArea, (t2 * y1 - t1 * y2) * triArea, (t2 * z1 - t1 * z2) * triArea);
			Vector3 tdir = new Vector3((s1 * x2 - s2 * x1) * triArea, (s1 * y2 - s2 * y1) * triArea, (s1 * z2 - s2 * z1) * triArea);

			tan1[i1] = tan1[i1] + sdir;
			tan1[i2] = tan1[i2] + sdir;
			tan1[i3] = tan1[i3] + sdir;
			tan2[i1] = tan2[i1] + tdir;
			tan2[i2] = tan2[i2] + tdir;
			tan2[i3] = tan2[i3] + tdir;
			
			tri += 3;
		}
		for (int i = 0;i < (theVertexCount);i ++) {
			Vector3 n = normals[i];
			Vector3 t = tan1[i];
			
			Vector3.OrthoNormalize (ref n, ref t);
			tangents[i].x = t.x;
			tangents[i].y = t.y;
			tangents[i].z = t.z;
			// w is the handedness: +1 when normal cross tangent points the same way as the
			// accumulated bitangent, -1 otherwise.
			tangents[i].w = (Vector3.Dot(Vector3.Cross(n, t), tan2[i]) >= 0.0f) ? 1.0f : -1.0f;
		}
		theMesh.tangents = tangents;
	}
}
