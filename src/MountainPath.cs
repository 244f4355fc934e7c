/*
 * Turns the current track points into mountain-side terrain. ActivateTerrain lays the points from
 * Smoother.SmoothArray into the three centre columns of a height grid padded at both ends, then
 * shapes the sides with a ramp, clamped fractal noise and parabolic end drops. It then builds the
 * mesh, an inner wall, decorations (only in the "Game" level), box colliders along the track and
 * an alpha trackmap. The grid sizes, heights and kept vertex array are shared, so the grid, noise
 * and mesh must exist before anything samples them. Start must run first to derive the end and
 * collider margins. DeactivateTerrain clears the mesh, destroys the textures, colliders, listed
 * decorations and wall, and restores the enlarged padding.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class MountainPath : MonoBehaviour {
	
	/// <summary>
	/// Prefab cloned once per track segment by GenerateCollider; it must carry a BoxCollider, whose
	/// physics material is then set to physMaterial.
	/// </summary>
	public GameObject cubeCol;
    
    public Transform[] decorations;
    public Transform rock;
    
    /// <summary>
    /// Column index of the first of the three track columns; the grid is baseSideOffset * 2 + 3
    /// columns wide plus three extra rim columns.
    /// </summary>
    public int baseSideOffset;
	/// <summary>
	/// Rows of padding before and after the track points; Create2DArray enlarges it in place, and
	/// DeactivateTerrain puts back the value saved by Start.
	/// </summary>
	public int sideOffset;
	public int lineSmoothFactor;
	
	public float noiseAmplitude;
	public float downHeight;
	
	public Material MeshMaterial;
	public Material insideMaterial;
	
	public PhysicMaterial physMaterial;
	
	// Fractal params
	public float lacunarity = 6.18f;
	public float h = 0.69f;
	public float octaves = 8.379f;
	public float offset = 0.75f;
	public float scale = 0.09f;
	
	// Particle systems
	public Transform waterfall;
    public Transform retainer;
	
	private GameObject flatInside;

	private List<Transform> plantsArr;
	private Vector3[] innerArray;
	
	private float origBaseSideOffset;
	private float origSideOffset;
	
	private GameObject intCubeCol = null;
	/// <summary>
	/// Height grid indexed [row][column]: rows run along the track (arrayLength of them), columns
	/// across it (arrayWidth + 3).
	/// </summary>
	private List<List<float>> mountainData;

	private bool isActive = false;

	private int arrayLength;
	private int arrayWidth;
	/// <summary>
	/// Rows at each end that AddNoise bends down in a parabola.
	/// </summary>
	private int sideDownOffset;
	
	private Perlin perlin;
	private FractalNoise fractal;
	
	// for collider generating
	private Transform myColliderObj;
	private int myColliderOffset;
	/// <summary>
	/// Vertex positions kept after GenerateMesh so decorations, colliders and the inner wall can
	/// sample the surface; vertex (row i, column j) sits at j * arrayLength + i.
	/// </summary>
	private Vector3[] myMeshVertices;
	
	// for blendmap generating
	private Texture2D blendTexture;
	private Texture2D trackTexture;

	// is changed
	private bool hasChanged = false;
	
	// is loaded
	private bool isLoaded = false;
		
	public void Start(){
		plantsArr = new List<Transform>();
		origBaseSideOffset = baseSideOffset;
		origSideOffset = sideOffset;
		
		// The components are added only when missing, so an object that already has them keeps its
		// own.
		if (!GetComponent(typeof(MeshFilter))) gameObject.AddComponent(typeof(MeshFilter));
		if (!GetComponent("MeshRenderer")) gameObject.AddComponent("MeshRenderer");
		
		// Both margins come from sideOffset before Create2DArray enlarges it, so they stay the
		// same across activations.
		sideDownOffset = sideOffset - 10;
		myColliderOffset = sideOffset - 20;
	}
	
	public void ActivateTerrain(){
		// Textures from a previous activation are released before new ones are made.
		if (blendTexture) Destroy(blendTexture);
		if (trackTexture) Destroy(trackTexture);
		
		// A new Perlin each activation, together with Time.time in AddNoise, gives the far slope
		// different noise each time.
		perlin = new Perlin();
		fractal = new FractalNoise(h, lacunarity, octaves, perlin);
		isActive = true;
		
		// Order matters: AddNoise needs the grid, GenerateMesh needs the heights and innerArray,
		// and decorations, collider and trackmap read the vertex array or the grid sizes left by
		// the earlier steps.
		Create2DArray();
		AddNoise();
		GenerateMesh();
		if (Application.loadedLevelName == "Game") GenerateDecorations();
		GenerateCollider();
		CreateTrackmap();
		
		// innerArray is only needed while building, so it is dropped afterwards.
		innerArray = null;
	}
	
	public void DeactivateTerrain(){
		isActive = false;
		
		// Undoes the growth Create2DArray applied to sideOffset; without it each activation would
		// enlarge the padding again.
		if (hasChanged){
			sideOffset = (int)origSideOffset;
			baseSideOffset = (int)origBaseSideOffset;
		}
		
		GetComponent<MeshFilter>().mesh.Clear();
		
		Destroy(blendTexture);
		Destroy(trackTexture);
		
		if (myColliderObj != null) Destroy(myColliderObj.gameObject);
		
		if (plantsArr != null) foreach (Transform i in plantsArr) Destroy(i.gameObject);
		if (plantsArr != null) plantsArr.Clear();
		
		Destroy(flatInside);
	}

	public void Create2DArray(){
		var innerArrayList = new List<List<float>>();
		
		// Scales the padding with the smoothing factor, e.g. sideOffset 5 and lineSmoothFactor 3
		// give 5 + 4 * 3 = 17.
		sideOffset += (sideOffset - 1) * lineSmoothFactor;
		hasChanged = true;
		
		innerArray = Smoother.SmoothArray(GUISettingss.currentTrackPoints, lineSmoothFactor);
		
		// Example: 100 smoothed points and sideOffset 17 give 134 rows; baseSideOffset 10 gives
		// arrayWidth 23, so 26 columns with the track in columns 10, 11 and 12.
		arrayLength = innerArray.Length + sideOffset * 2;
		arrayWidth = baseSideOffset * 2 + 3;
		
		for (int i = 0; i < arrayLength; i++){
			innerArrayList.Add(new List<float>());
			for (int j = 0; j < arrayWidth + 2 + 1; j++){
				innerArrayList[i].Add(0);
				// Leading padding rows take the first point's height in every column, and rows
				// from arrayLength - sideOffset - 2 on take the last point's height. In between,
				// only the three track columns get heights and the rest stay 0 until AddNoise.
				if (i < sideOffset) innerArrayList[i][j] = innerArray[0].y;
				else if (i >= arrayLength - sideOffset - 2) innerArrayList[i][j] = innerArray[innerArray.Length - 1].y;
				else if (j == baseSideOffset || j == baseSideOffset + 1 || j == baseSideOffset + 2){
					if (i >= sideOffset) innerArrayList[i][j] = innerArray[i - sideOffset].y;
				}
			}
		}
		
		mountainData = innerArrayList;

	}

	public void AddNoise(){	
      
		float a = 0;
		float b = 0;
		
		// atan normal
		float halfArray = (arrayWidth - 7) * 0.5f;
		float top = 2.5f;
		float a2 = -top / (halfArray * halfArray);
		float b2 = 0;
		
		int i;
		int j;
		
		// adding noise to the center of the track
		for (i = sideDownOffset; i < arrayLength - sideDownOffset; i++) {
			for (j = 0; j < arrayWidth; j++){
				if (j < baseSideOffset){
					a = mountainData[i][baseSideOffset] + GUISettingss.maxLineHeight + downHeight;
					b = a / baseSideOffset;
					mountainData[i][j] = -GUISettingss.maxLineHeight - downHeight + b * j;
				}
				else if (j > baseSideOffset + 2){
                     
                     // The noise is scaled by 100, raised by 1200, clamped to 1300..1600 and
                     // multiplied by distance from the track over baseSideOffset. E.g. with
                     // baseSideOffset 10, column 18 and a clamped 1300, the cell sits 1300 * 6 /
                     // 10 = 780 above the track.
                     a = (100 * fractal.HybridMultifractal(i * scale + Time.time,
                                                        j * scale +Time.time,
                                                        offset)) +1200;               
					 b = Mathf.Clamp(a,1300,1600) * (j - baseSideOffset - 2) / baseSideOffset;
					 mountainData[i][j] = mountainData[i][baseSideOffset] + b;
				}
			}
	        
	        // The extra cells past the array width copy the outer edge
	        a = mountainData[i][arrayWidth - 1] + GUISettingss.maxLineHeight + downHeight;
	        b = a / (baseSideOffset - 4);
	        
	        // The three columns past arrayWidth - 1 copy that outer height, giving a flat rim.
	        for (j = arrayWidth; j < arrayWidth + 2 + 1; j++) mountainData[i][j] = mountainData[i][arrayWidth - 1];
	        
		}
		
		// from the start, deep into the array. Side 1
		for (j = 0; j < arrayWidth + 2 + 1; j++){
			for (i = 0; i < sideDownOffset; i++){
				a = mountainData[sideDownOffset][j] + GUISettingss.maxLineHeight + downHeight;
				b = -a / Mathf.Pow(sideDownOffset, 2);
				mountainData[i][j] = mountainData[sideDownOffset][j] + b * Mathf.Pow(sideDownOffset - i, 2);
			}
		}
		
		// from the end, deep into array. Side 2
		for (j = 0; j < arrayWidth + 2 + 1; j++){
			for (i = arrayLength - sideDownOffset; i < arrayLength; i++){
				a = mountainData[arrayLength - sideDownOffset - 1][j] + GUISettingss.maxLineHeight + downHeight;
				b = -a / Mathf.Pow(sideDownOffset, 2);
				mountainData[i][j] = mountainData[arrayLength - sideDownOffset - 1][j] + b * Mathf.Pow(i - arrayLength + sideDownOffset, 2);
			}
		}
	}
	
	public void GenerateMesh(){
		Mesh msh = GetComponent<MeshFilter>().mesh;
		
		// Vertices are stored column by column: all rows of column 0, then column 1, and so on.
		myMeshVertices = new Vector3[arrayLength * (arrayWidth + 2 + 1)];
		int[] triangles = new int[(arrayLength - 1) * (arrayWidth + 2 + 1 - 1) * 6];
		Vector2[] uvs = new Vector2[arrayLength * (arrayWidth + 2 + 1)];

		// X spacing comes from the first two smoothed points, so at least two are needed.
		// startPosX steps back sideOffset spacings so point 0 lands on row sideOffset.
		var stepForX = innerArray[1].x - innerArray[0].x;
		var startPosX = innerArray[0].x - stepForX * sideOffset;
		// Columns are lineWidth apart, placed so columns baseSideOffset and baseSideOffset + 1 sit
		// at z = -0.5 and +0.5 lineWidth.
		var startZ = GUISettingss.lineWidth * (-0.5f - baseSideOffset);
		
		int i;
		int j;
		
		// create vertices for all array values
		for (i = 0; i < arrayLength; i++){
			for (j = 0; j < arrayWidth + 2 + 1; j++) {
				// Rows deep in the end padding (before sideOffset - 10 or after arrayLength -
				// sideOffset + 9) get x jitter up to ±10 * noiseAmplitude. Other rows get z jitter
				// up to 80 * noiseAmplitude toward -z in every column except baseSideOffset + 1,
				// which stays exact.
				if (i < sideOffset - 10 || i > arrayLength - sideOffset + 9){
					myMeshVertices[j*arrayLength + i] = new Vector3(startPosX + i * stepForX+ Random.Range(-noiseAmplitude, noiseAmplitude) * 10,
															  mountainData[i][j],
															  startZ + j * GUISettingss.lineWidth);
				}
				else if (j <= baseSideOffset || j > baseSideOffset + 1){     
					myMeshVertices[j*arrayLength + i] = new Vector3(startPosX + i * stepForX,
															  mountainData[i][j],
															  startZ + j * GUISettingss.lineWidth + Random.Range(-noiseAmplitude, 0) * 80);
				}
				else myMeshVertices[j*arrayLength + i] = new Vector3(startPosX + i * stepForX,
															  mountainData[i][j],
															  startZ + j * GUISettingss.lineWidth);
			}
		}
		
		// create triangles in memory
		int k = 0;
		// Each grid quad becomes two triangles sharing the diagonal from (column j + 1, row i) to
		// (column j, row i + 1).
		for (i = 0; i < arrayLength - 1; i++){
			for (j = 0; j < arrayWidth + 2 + 1 - 1; j++){
				triangles[k++] = j * arrayLength + i;
				triangles[k++] = (j + 1) * arrayLength + i;
				triangles[k++] = j * arrayLength + i + 1;
				triangles[k++] = (j + 1) * arrayLength + i;
				triangles[k++] = (j + 1) * arrayLength + i + 1;
				triangles[k++] = j * arrayLength + i + 1;
			}
		}
		
		// UVs span 0..1 along both grid axes, one equal step per row or column.
		var iu = 1.0f / (arrayLength - 1);
		var iv = 1.0f / (arrayWidth + 2 + 1 - 1);
		for (i = 0; i < arrayLength; i++) {
			for (j = 0; j < arrayWidth + 2 + 1; j++)
				uvs[j * arrayLength + i] = new Vector2(i * iu, j * iv);
		}
	      
		msh.vertices = myMeshVertices;
		msh.triangles = triangles;
		msh.uv = uvs;
		
		renderer.material = MeshMaterial;
		
		//calculate normals
		msh.RecalculateNormals();
		
		RecalculateTangents(msh);
		
		msh.RecalculateBounds();
		msh.Optimize();
		
		GenerateFlat();
	}
	
	/// <summary>
	/// Builds per-vertex tangents. Each triangle's tangent and binormal come from its edges and UV
	/// differences and are summed on its three vertices. Each sum is then orthonormalized against
	/// the vertex normal, with w holding the handedness sign.
	/// </summary>
	public void RecalculateTangents(Mesh theMesh){ 
		 var wholeVertexCount = theMesh.vertexCount; 
		 var wholeVertices = theMesh.vertices; 
		 var wholeNormals = theMesh.normals; 
		 var wholeUVs = theMesh.uv; 
		 var wholeTriangles = theMesh.triangles; 
		 var wholeTriangleCount = wholeTriangles.Length / 3; 
		 var wholeTangents = new Vector4[wholeVertexCount]; 
		 var triTangents = new Vector3[wholeVertexCount]; 
		 var triBinormal = new Vector3[wholeVertexCount]; 
		
		 int a = 0;
		 for (var i = 0; i < wholeTriangleCount; ++i){ 
		  var index1 = wholeTriangles[a++]; 
		  var index2 = wholeTriangles[a++]; 
		  var index3 = wholeTriangles[a++]; 
		   
		  var vertex1 = wholeVertices[index1]; 
		  var vertex2 = wholeVertices[index2]; 
		  var vertex3 = wholeVertices[index3]; 
		   
		  var uv1 = wholeUVs[index1]; 
		  var uv2 = wholeUVs[index2]; 
		  var uv3 = wholeUVs[index3]; 
		   
		  var edge1 = vertex2 - vertex1; 
		  var edge2 = vertex3 - vertex1; 
		  var edge1uv = uv2 - uv1; 
		  var edge2uv = uv3 - uv1; 
		   
		  // cp is the signed UV area. On this grid the UV edges are (0, iv) and (iu, 0), or (iu,
		  // 0) and (iu, -iv), so cp is ±iu * iv and never zero.
		  var cp = edge1uv.x * edge2uv.y - edge1uv.y * edge2uv.x; 
		  var mul = 1.0f / cp; 
		  var tan = new Vector3((edge2uv.y * edge1.x - edge1uv.y * edge2.x) * mul, (edge2uv.y * edge1.y - edge1uv.y * edge2.y) * mul, (edge2uv.y * edge1.z - edge1uv.y * edge2.z) * mul); 
		  var binormal = new Vector3((edge1uv.x * edge2.x - edge2uv.x * edge1.x) * mul,(edge1uv.x * edge2.y - edge2uv.x * edge1.y) * mul,(edge1uv.x * edge2.z - edge2uv.x * edge1.z) * mul); 
		   
		  triTangents[index1] += tan; 
		  triTangents[index2] += tan; 
		  triTangents[index3] += tan; 
		  triBinormal[index1] += binormal; 
		  triBinormal[index2] += binormal; 
		  triBinormal[index3] += binormal; 
		 } 
		
		 for (a = 0; a < wholeVertexCount; ++a){ 
		  var normal = wholeNormals[a]; 
		  var vertexTangent = triTangents[a]; 
		
		  Vector3.OrthoNormalize(ref normal, ref vertexTangent); 
		  wholeTangents[a].x = vertexTangent.x; 
		  wholeTangents[a].y = vertexTangent.y; 
		  wholeTangents[a].z = vertexTangent.z; 
		  // w is -1 where the summed binormal points against normal × tangent, so a shader can
		  // flip the bitangent.
		  wholeTangents[a].w = (Vector3.Dot(Vector3.Cross(normal, vertexTangent), triBinormal[a]) >= 0.0f)?1.0f:-1.0f; 
		 } 
		 theMesh.tangents = wholeTangents; 
	} 
           
	/// <summary>
	/// Scatters plants and rocks over the far slope, then places two waterfalls and two retainers
	/// near the ends; only the scattered objects go into plantsArr.
	/// </summary>
	public void GenerateDecorations(){
		Transform pathTransform = transform;
		Transform plantObj = null;
		Transform plantContainer = null;
		
		int i = 0;
		int j = 0;
		int k = 0;
		int invI = 0;
		int invJ = 0;
			
		int decNum = 7;
		int decOffset = 5;
		var normalPoint = Vector3.zero;
		var normal2 = Vector3.zero;
		

		int step1 = 10;
		int step2 = 4;
		// Samples the middle stretch in about 10 row steps and the far slope in quarter-width
		// column steps; both steps must be at least 1 for the loops to advance.
		var stepI = (arrayLength - 2 * sideDownOffset) / step1;
		var stepJ = (arrayWidth - baseSideOffset - 4) / step2;
		
		float angle = 0;
		int iter = 0;
		int iter2 = 0;
		
		// i == x, j == z
		
		var change = false;
		
		for (i = sideDownOffset + 1; i < arrayLength - sideDownOffset - 1; i += stepI){
			iter++;
			iter2 = 0;
			for (j = baseSideOffset + 3; j < arrayWidth - 1; j += stepJ){
				iter2++;
				k = Random.Range(0, decorations.Length);
				
				// x is jittered by up to decOffset rows, with the lower bound kept at 0 near the
				// start, and every other placement moves half a step further along.
				int x = i + Random.Range(i - decOffset <= 0 ? 0 : -decOffset, decOffset) + (change ? stepI / 2 : 0);
				int z = j;
				
				// At most four placements per row; skipped ones leave change untouched.
				if (iter2 > 4) continue;
				
				// normalPoint runs from this vertex to the previous row's vertex, and plants are
				// pushed 20 to 50 percent of the way along it.
				normalPoint = myMeshVertices[z * arrayLength + x-1] - myMeshVertices[z * arrayLength + x];
				normal2 = myMeshVertices[(z-1) * arrayLength + x] - myMeshVertices[z * arrayLength + x];
				
				// Integer Random.Range(1, 10) yields 1..9, so six of nine draws give a plant, and
				// only in sampling rows 3 to 9; every other placement is a rock.
				if (Random.Range(1, 10) < decNum && iter > 2 && iter < 10){
					plantContainer = new GameObject("Decoration").transform;
					plantContainer.parent = pathTransform;
				
					plantObj = Instantiate(decorations[k]) as Transform;
					plantObj.parent = plantContainer;
					plantObj.localPosition = Vector3.zero;
					
					plantContainer.localPosition = myMeshVertices[z * arrayLength + x] + normalPoint * Random.Range(0.2f, 0.5f);
					plantContainer.localScale = Vector3.one * Random.Range(30f, 60f);
					
					angle = 57.29578f * Mathf.Atan(normalPoint.x / normalPoint.z);
					if (angle < 0) angle += 360;
					
					// The container gets a fixed 290° tilt about x, and each child gets a random
					// yaw.
					plantContainer.localRotation = Quaternion.Euler(290, 0, 0);
					
					foreach (Transform i2 in plantContainer) i2.localRotation = Quaternion.Euler(0, Random.Range(0, 360), 0);
					
					plantsArr.Add(plantContainer);
				}
				else {
					plantObj = Instantiate(rock) as Transform;
					plantObj.parent = pathTransform;
					plantObj.localPosition = myMeshVertices[z * arrayLength + x];
					plantObj.localScale = Vector3.one * Random.Range(100f, 200f);
					plantObj.localRotation = Quaternion.Euler(Random.Range(0, 360), Random.Range(0, 360), 0);
					plantsArr.Add(plantObj);
				}
				
				change = !change;
			}
		}
		
		
		plantContainer = null;
		plantObj = null;
		pathTransform = null;
		
		// Waterfalls sit on the outermost column, 70 rows in from each end, moved 60 along -z, so
		// the grid needs more than 70 rows.
		plantObj = Instantiate(waterfall, myMeshVertices[(arrayWidth - 1) * arrayLength + arrayLength - 70] + new Vector3(0, 0, -60), Quaternion.identity) as Transform;
		if (GUISettingss.nightMode) plantObj.gameObject.renderer.material.SetColor("_TintColor", new Color(0.2f, 0.2392f, 0.2431f, 0.3764f));
		
 		plantObj = Instantiate(waterfall, myMeshVertices[(arrayWidth - 1) * arrayLength + 70] + new Vector3(0, 0, -60), Quaternion.identity) as Transform;
		if (GUISettingss.nightMode) plantObj.gameObject.renderer.material.SetColor("_TintColor", new Color(0.2f, 0.2392f, 0.2431f, 0.3764f));
		
		// Retainers sit on column baseSideOffset, 70 rows from each end, with z and tilt following
		// height. E.g. y 600 gives angle2 0.5, z -475 and a 7.5° tilt.
		Vector3 pos2 = myMeshVertices[baseSideOffset * arrayLength + 70];
		float angle2 = pos2.y / 1200;
		pos2.z = -500 + angle2 * 50;
		plantObj = Instantiate(retainer, pos2, Quaternion.identity) as Transform;
		plantObj.Rotate(new Vector3(15 - angle2 * 15, 0, 0));
		
		pos2 = myMeshVertices[baseSideOffset * arrayLength + arrayLength - 70];
		angle2 = pos2.y / 1200;
		pos2.z = -500 + angle2 * 50;
		plantObj = Instantiate(retainer, pos2, Quaternion.identity) as Transform;
		plantObj.Rotate(new Vector3(15 - angle2 * 15, 0, 0));
		
	}
	
	/// <summary>
	/// Lays one box per segment along column baseSideOffset, from row myColliderOffset - 1 to
	/// arrayLength - myColliderOffset, so myColliderOffset must be at least 1.
	/// </summary>
	public void GenerateCollider(){		
		Vector3 prevPoint;
		Vector3 currPoint;
		Vector3 dx;
		float width;
		float angle;
	
		myColliderObj = new GameObject("ColliderContainer").transform;
		myColliderObj.parent = transform.parent;
		myColliderObj.position = Vector3.zero;
		
		for (var i = myColliderOffset - 1; i < arrayLength - myColliderOffset + 1; i++){
			prevPoint = myMeshVertices[baseSideOffset * arrayLength + i];
			currPoint = myMeshVertices[baseSideOffset * arrayLength + i + 1];
			
			dx = currPoint - prevPoint;
			// width is taken before dx.z is overwritten, so it is the true segment length. The
			// pitch uses only y and x, and the 200 just places the centre 100 along +z from
			// prevPoint.
			width = dx.magnitude;
			dx.z = 200;
			angle = 57.29578f * Mathf.Atan2(dx.y, dx.x);
			dx = prevPoint + (dx * 0.5f);
			
			intCubeCol = Instantiate(cubeCol, dx, Quaternion.Euler(0, 0, angle)) as GameObject;
			// Drops the box 12.5 units along its tilted up axis, below the segment line, then
			// stretches it along x to the segment length.
			intCubeCol.transform.position = intCubeCol.transform.position - intCubeCol.transform.up * 12.5f;
			intCubeCol.transform.parent = myColliderObj.transform;
			Vector3 colScale = intCubeCol.transform.localScale;
			colScale.x = width;
			intCubeCol.transform.localScale = colScale;
			
			(intCubeCol.GetComponent(typeof(BoxCollider)) as BoxCollider).material = physMaterial;
		}
	}
	
	/// <summary>
	/// Fills a 256×256 alpha mask from fractal noise, using local settings that shadow the fields,
	/// and replaces the shared perlin and fractal objects. Noise below 0.3 becomes 0, above 0.6
	/// becomes 1, and values between keep their level.
	/// </summary>
	public void CreateFirstBlendmap(){
		blendTexture = new Texture2D(256, 256);
		
		//mountain
		float q = 0;
		float lacunarity = 6.28f;
		float h = 0.58f;
		float octaves = 8.319f;
		float offset = 1.04f;
		float scale = 0.09f;
		float noise = 0;
		
		perlin = new Perlin();
		fractal = new FractalNoise( h, lacunarity, octaves, perlin );
		
		for ( var x = 0; x < 256; x++ ){
			for ( var y = 0; y < 256; y++ ){
				// Time.deltaTime does not change inside this loop, so q shifts the whole pattern
				// by one offset.
				q = Time.deltaTime;
				noise = fractal.HybridMultifractal(x * scale + q*0.6f,
				                                   y * scale + q*0.6f,
				                                   offset);
				if (noise < 0.3f) noise = 0; 			                                   
				if (noise > 0.6f) noise = 1;
				                                   
				var dp = new Color( 1, 1, 1, noise );
				blendTexture.SetPixel( x, y, dp );
			}
		}
		blendTexture.Apply();
		renderer.material.SetTexture("_BlendMap1", blendTexture);
		return;
	}
	
	/// <summary>
	/// Paints 10×20-pixel blocks, one per row and per column for arrayWidth + 2 columns, with alpha
	/// 0 on columns baseSideOffset and baseSideOffset + 1. The mesh UV v steps by 1 / (arrayWidth +
	/// 2), so block j covers the quad between columns j and j + 1, and the two clear blocks span
	/// all three track columns.
	/// </summary>
	public void CreateTrackmap(){
		// Example: 134 rows and arrayWidth 23 give a 1340 × 500 texture.
		trackTexture = new Texture2D(arrayLength * 10, (arrayWidth + 2) * 20);
		float alpha = 0;
		
		int i = 0;
		int j = 0;
		int k = 0;
		int dx = 0;
		int x = 0;
		int y = 0;
		
		
		for (i = 0; i < arrayLength; i++){
			for (j = 0; j < arrayWidth + 2; j++){
				alpha = 1;
				if (j == baseSideOffset || j == baseSideOffset + 1) alpha = 0;
				
				for (k = x; k < x + 10; k++)
					for (dx = y; dx < y + 20; dx++) trackTexture.SetPixel(k, dx, new Color(1, 1, 1, alpha));
				
				y += 20;
			}
			x += 10;
			y = 0;
		}
		
		trackTexture.Apply();
		renderer.material.SetTexture("_TrackMap", trackTexture);
	}
	
	/// <summary>
	/// Builds a two-row strip under the track's near edge. The lower row takes column 0's x, column
	/// baseSideOffset's z and y -3000; the upper row is column baseSideOffset itself, so the strip
	/// forms a wall hanging from that edge.
	/// </summary>
	public void GenerateFlat(){
		flatInside = new GameObject();
		flatInside.name = "FlatInside";
		flatInside.transform.parent = transform;
		flatInside.transform.localPosition = Vector3.zero;
		
		Mesh myMesh = new Mesh();
        Vector3[] vertices = new Vector3[arrayLength * 2];
        // One quad per row gap, triangulated the same way as the main mesh.
        int[] triangles = new int[(arrayLength - 1) * 1 * 6];
        Vector2[] uvs = new Vector2[arrayLength * 2];
        
        int i = 0;
        int j = 0;

		for (i = 0; i < arrayLength; i++){
			for (j = 0; j < 2; j++){
				if (j == 0){
					vertices[i] = myMeshVertices[i];
					vertices[i].z = myMeshVertices[baseSideOffset*arrayLength + i].z;
					vertices[i].y = -3000;
				}
				else vertices[arrayLength + i] = myMeshVertices[baseSideOffset*arrayLength + i];
			}
		}
		
		int k = 0;
	
		for (i = 0; i < arrayLength - 1; i++){
			for (j = 0; j < 1; j++){
				triangles[k++] = j * arrayLength + i;
				triangles[k++] = (j + 1) * arrayLength + i;
				triangles[k++] = j * arrayLength + i + 1;
				triangles[k++] = (j + 1) * arrayLength + i;
				triangles[k++] = (j + 1) * arrayLength + i + 1;
				triangles[k++] = j * arrayLength + i + 1;
			}
		}
		
		var iu = 1.0f / (arrayLength - 1);
		var iv = 1.0f / (1);
		
		for (i = 0; i < arrayLength; i++) {
			for (j = 0; j < 2; j++)
				uvs[j * arrayLength + i] = new Vector2(i * iu, j * iv);
		}
		
		myMesh.vertices = vertices;
		myMesh.triangles = triangles;
		myMesh.uv = uvs;
		myMesh.RecalculateNormals();
		myMesh.RecalculateBounds();
		
		MeshFilter mf = flatInside.AddComponent(typeof(MeshFilter)) as MeshFilter;
        mf.mesh = myMesh;
        MeshRenderer mr = flatInside.AddComponent(typeof(MeshRenderer)) as MeshRenderer;
      	mr.material = insideMaterial;
        // The wall neither casts nor receives shadows.
        mr.castShadows = false;
        mr.receiveShadows = false; 
	}
    
}
