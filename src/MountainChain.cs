/*
 * Builds a procedural mountain terrain around a track line. The smoothed track points from
 * GUISettingss become a grid of heights, which is shaped with parabolic falloffs and fractal noise
 * and then turned into a mesh with a vertical wall strip beneath it. ActivateTerrain runs these
 * steps in a fixed order, because each one reads the shared fields the previous one filled:
 * mountainData, innerArray, myMeshVertices and canPlant. After the mesh it adds box colliders
 * along the track edge and two alpha textures for the material, and in the level named Game it
 * starts a coroutine that places a pond, trees, rocks and combined grass. DeactivateTerrain
 * removes all of this and restores the offsets that Create2DArray scaled, so activation can be
 * repeated.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MountainChain : MonoBehaviour
{

    /// <summary>
    /// Prefab instantiated once per track segment by GenerateCollider; it must carry a BoxCollider,
    /// which is given physMaterial.
    /// </summary>
    public GameObject cubeCol;
    /// <summary>
    /// One entry is picked at random for each planting cell whose slope and height allow it; cells
    /// that fail get a rock instead.
    /// </summary>
    public Transform[] decorations;
    public Transform rock;
    /// <summary>
    /// Entry 0 is used for the grass band on grid columns 7 and 8, and entry 1 for the band on
    /// columns 11 and 12, so at least two entries are needed.
    /// </summary>
    public Transform[] foliage;
    public float maxSlope;
    /// <summary>
    /// Grid column where the three track columns begin; Create2DArray scales it by
    /// lineSmoothFactor, and DeactivateTerrain restores it.
    /// </summary>
    public int baseSideOffset;
    /// <summary>
    /// Number of padding rows added before and after the track points; it is scaled the same way as
    /// baseSideOffset.
    /// </summary>
    public int sideOffset=0;
    public int lineSmoothFactor;
    /// <summary>
    /// Multiplies the grid width in Create2DArray, and a value of exactly 1 makes SmoothCurve take
    /// the SmoothSingle path.
    /// </summary>
    public int extensionFactor=3;
    public float heightOffset;
    public Material MeshMaterial;
    public Material insideMaterial;
    public PhysicMaterial physMaterial;
    public float mountainWidthFactor;
    /// <summary>
    /// These four values are the parameters of the FractalNoise built in ActivateTerrain;
    /// CreateSecondBlendmap later replaces that noise with its own constants.
    /// </summary>
    public float lacunarity=6.18f;
    public float h = 0.69f;
    public float octaves=8.379f;
    public float offset=0.75f;
    public float scale=0.09f;
    /// <summary>
    /// Input scales for the noise along rows (scaleX) and across columns (scaleY); SmoothSingle
    /// uses scaleX for both axes.
    /// </summary>
    public float scaleX=0.02f;
    public float scaleY=0.1f;
    public Transform treesParent;
    public Transform grassParent;
    public Transform grassParent2;
    public Transform pond;
    float[,] pondDepth;
    /// <summary>
    /// Every Transform spawned by GenerateDecorations is kept here so that DeactivateTerrain can
    /// destroy it.
    /// </summary>
    ArrayList plantsArr = new ArrayList();
    GameObject flatInside;
    Vector3[] innerArray;
    /// <summary>
    /// Unscaled baseSideOffset plus one, set in Start; GenerateMesh uses it so the track columns
    /// land at z = -lineWidth, 0 and +lineWidth.
    /// </summary>
    private float origBaseOffset;
    private float origBaseSideOffset;
    private float origSideOffset;
    private GameObject intCubeCol;
    /// <summary>
    /// One ArrayList per row along the track, each holding arrayWidth+3 boxed floats across it; the
    /// values are read back by formatting and parsing them.
    /// </summary>
    private ArrayList mountainData;
    private bool isActive;
    private int arrayLength;
    private int arrayWidth;
    private float TerrainAmplitude;
    /// <summary>
    /// Rows at each end that fall off toward the base; Create2DArray sets it to the scaled
    /// sideOffset minus 15.
    /// </summary>
    private int sideDownOffset;
    private Perlin perlin;
    private FractalNoise fractal;
    private Transform myColliderObj;
    /// <summary>
    /// Computed in Start from the unscaled sideOffset; GenerateCollider skips roughly this many
    /// rows at each end.
    /// </summary>
    private int myColliderOffset;
    /// <summary>
    /// Mesh vertices stored column by column: the vertex of row i and column k is at
    /// k*arrayLength+i.
    /// </summary>
    private Vector3[] myMeshVertices;
    private Vector3[] myMeshNormals;
    private Texture2D blendTexture;
    private Texture2D trackTexture;
    /// <summary>
    /// One flag per cell of the planting window, indexed
    /// (k-baseSideOffset-6)*rowCount+(i-sideDownOffset); GenerateDecorations reads it and then sets
    /// it to null.
    /// </summary>
    private bool[] canPlant;
    private bool isLoaded=false;
    private bool hasChanged=false;
    /// <summary>
    /// Average track height near the middle of the line; SmoothMore lowers it by 100, and the pond
    /// and the planting height limit use it.
    /// </summary>
    private float pondHeight;
    private Transform tpond;
    /// <summary>
    /// Must run before ActivateTerrain, because it records the unscaled offsets that
    /// DeactivateTerrain later restores and that GenerateMesh uses for positions.
    /// </summary>
    public virtual void  Start()
    {
        plantsArr=new ArrayList();
        origBaseOffset=baseSideOffset+1;
        origBaseSideOffset=baseSideOffset;
        origSideOffset=sideOffset;
        if(!GetComponent(typeof(MeshFilter)))
         gameObject.AddComponent(typeof(MeshFilter));  
        if(!GetComponent(typeof(MeshRenderer)))
         gameObject.AddComponent("MeshRenderer");
        // Only a first value; Create2DArray replaces it using the scaled sideOffset.
        sideDownOffset=sideOffset - 10;
        myColliderOffset=sideOffset-15;
        // Zero or negative widths would collapse or mirror the outer side and would make the
        // division in GenerateMesh undefined, so they become 1.
        if(!(mountainWidthFactor>0))
         mountainWidthFactor=1;
    }
    
    /// <summary>
    /// The calls run in this order because each step reads the fields the previous one set: grid,
    /// then heights, then vertices and canPlant, then decorations and colliders, then the textures
    /// that read the grid.
    /// </summary>
    public virtual void  ActivateTerrain()
    {
        // Textures from an earlier activation are released before new ones are made.
        if(blendTexture)
         DestroyObject(blendTexture);
        if(trackTexture)
         DestroyObject(trackTexture);
        // A fresh noise object each activation; together with Time.time in the noise inputs, this
        // gives each activation a different shape.
        perlin=new Perlin();
        fractal=new FractalNoise(h,lacunarity,octaves,perlin);
        isActive=true;
        Create2DArray();
        SmoothCurve();
        GenerateMesh();
       // StartCoroutine runs GenerateDecorations up to its first yield at once, so trees, rocks
       // and the first grass band are placed before GenerateCollider runs, while canPlant and
       // innerArray are still set.
       if(Application.loadedLevelName=="Game")
         StartCoroutine(GenerateDecorations());
        GenerateCollider();
        CreateSecondBlendmap();
        CreateTrackmap();
        // innerArray is no longer needed once the mesh and collider exist; the rest of the
        // coroutine does not read it.
        innerArray=null;
    }
    
    /// <summary>
    /// Clears what ActivateTerrain built; a later ActivateTerrain can rebuild it all from the
    /// restored offsets.
    /// </summary>
    public virtual void  DeactivateTerrain()
    {
        isActive=false;
        // hasChanged becomes true once Create2DArray has scaled the offsets; restoring them keeps
        // the next scaling from compounding.
        if(hasChanged)
        {
            sideOffset=(int) origSideOffset;
            baseSideOffset=(int) origBaseSideOffset;
        }
        ((MeshFilter) GetComponent(typeof(MeshFilter))).mesh.Clear();
        // The collider container exists only after GenerateCollider has run.
        if(myColliderObj!=null)
         Destroy(myColliderObj.gameObject);
        foreach(Transform tpObj in plantsArr)
        {
            Destroy(tpObj.gameObject);
        }
        if(plantsArr!=null)
         plantsArr.Clear();
        // Removes the wall strip made by GenerateFlat.
        Destroy(flatInside);
    }
    
    /// <summary>
    /// Builds mountainData from the smoothed track. Only the padding rows and the three track
    /// columns get heights here; every other cell stays 0 until SmoothCurve fills it.
    /// </summary>
    public virtual void  Create2DArray()
    {
        ArrayList s=new ArrayList();
        // Start stores the unscaled values in origBaseSideOffset and origSideOffset, and
        // DeactivateTerrain puts them back. Without that, each ActivateTerrain call would scale
        // these offsets again. With sideOffset 5 and lineSmoothFactor 2, for example, this gives
        // 5+4*2=13.
        sideOffset=sideOffset+((sideOffset-1)*lineSmoothFactor);
        // Scaled the same way as sideOffset; for example, 3 with lineSmoothFactor 2 becomes
        // 3+2*2=7.
        baseSideOffset=baseSideOffset+((baseSideOffset-1)*lineSmoothFactor);
        // The end falloff band is 15 rows shorter than the padding, so it starts inside the
        // padding rows.
        sideDownOffset=sideOffset - 15;
        hasChanged=true;
        innerArray=Smoother.SmoothArray(GUISettingss.currentTrackPoints,lineSmoothFactor);
        // With 100 smoothed points and a scaled sideOffset of 13, for example, this gives
        // 100+26=126 rows.
        arrayLength=innerArray.Length+(sideOffset*2);
        // With a scaled baseSideOffset of 7 and extensionFactor 3, this gives 14*3+3=45, and each
        // row then holds 48 values.
        arrayWidth=(baseSideOffset*2)*extensionFactor+3;
        int i=0;
        int k=0;
        for(i=0; i<arrayLength; i++)
        
        {
            s.Add(new ArrayList());
            for(k=0; k<(arrayWidth+2+1); k++)
            
            {
                ((ArrayList) s[i]).Add((float) 0);
                // The leading padding rows copy the height of the first track point into every
                // column.
                if(i<sideOffset)
                 ((ArrayList) s[i])[k]=innerArray[0].y;
                else
                {
                    // The last sideOffset+2 rows copy the height of the last track point into
                    // every column.
                    if(i>=arrayLength - sideOffset - 2)
                     ((ArrayList) s[i])[k]=innerArray[innerArray.Length-1].y;
                    else
                    {
                        // Columns baseSideOffset to baseSideOffset+2 carry the track height of the
                        // matching point; row sideOffset maps to point 0.
                        if(k>=baseSideOffset && k<=baseSideOffset+2 && i>=sideOffset)
                         ((ArrayList) s[i])[k]=innerArray[i-sideOffset].y;
                    }
                }
            }
        }
        float pondAvg=0;
        // This averages the 20 (21 for an odd length) track points centred on the middle of the line. The track must
        // therefore have at least 20 smoothed points, or the index goes out of range.
        for(i=((int) (innerArray.Length*0.5f-10)); i<(innerArray.Length*0.5f+10); i++)
        
        {
            pondAvg=pondAvg+innerArray[i].y;
        }
        // The divisor is the number of points summed above.
        pondHeight=pondAvg/(i-(int) (innerArray.Length*0.5f-10));
        //Field Mountain which will there after contain the mountain mesh's data
        mountainData=s;
    }
    
    /// <summary>
    /// Both paths overwrite every non-track cell in the rows from sideDownOffset to the end with a
    /// shaped height; the padding rows are reshaped as falloffs.
    /// </summary>
    public virtual void  SmoothCurve()
    {
        if(extensionFactor==1)
        {
            SmoothSingle();
        }
        else
        {
            SmoothMore();
        }
    }
    
    /// <summary>
    /// Fills the outer side with noise, then joins it to the track with parabolas and drops both
    /// ends toward the base.
    /// </summary>
    public virtual void  SmoothMore()
    {
        float val=0;
        float val2=0;
        int i=0;
        int k=0;
        float noise;
        float distanceFactor;
        float xval;
        float zval;
        // First column of the noise field; the columns between the track and this one are bridged
        // by parabolas further down.
        float startPoint=2*baseSideOffset + 3;
        for(i=0; i<arrayLength; i++)
        {
            for(k=(int) (startPoint); k<(arrayWidth)+3; k++)
            
            {
                // Time.time shifts the noise inputs, so the terrain differs between activations.
                noise=100*fractal.HybridMultifractal(i*scaleX + Time.time,k*scaleY + Time.time,offset);
                // This basin term is centred near row 251 and column 20. At i=251 and k=20, zval
                // is -1, which clamps to 0, so the noise is removed and the height is
                // pondHeight-250. At k=30 it is 0.1999, which scales the noise by about 0.2 and
                // leaves a zval2 of 0.
                zval=(i-250)*(i-252) + (k-20)*(k-20)*20;
                distanceFactor=zval*0.0001f;
                xval=Mathf.Clamp(distanceFactor,0,1);
                float zval2=Mathf.Clamp(distanceFactor,0,0.15f)*1000-150;
                ((ArrayList) mountainData[i])[k] = noise*xval+(pondHeight-100)+zval2;
            }
        }
        //**repetitive loop to smooth down mountain structure until lowest base
        pondHeight=pondHeight-100;
        // Cells left of the track fall toward the base, and cells between the track and startPoint
        // bridge up to the noise field; the track columns themselves are left unchanged.
        for(i=sideDownOffset; i<arrayLength-sideDownOffset; i++)
        
        {
            for(k=0; k<startPoint; k++)
            {
                // This parabola equals the track height next to the track and would reach
                // -(maxLineHeight+heightOffset) at k=-0.25, so column 0 ends just above that.
                if(k<baseSideOffset)
                {
                    val=float.Parse(((ArrayList) mountainData[i])[baseSideOffset].ToString())
                    +GUISettingss.maxLineHeight
                    +heightOffset;
                    val2=-val/Mathf.Pow(baseSideOffset,2);
                    ((ArrayList) mountainData[i])[k]=float.Parse(((ArrayList) mountainData[i])[baseSideOffset].ToString())+val2*Mathf.Pow(baseSideOffset-k-0.25f,2);
                }
                else
                {
                    // This parabola starts at the track height at k=baseSideOffset+2 and reaches
                    // the noise value of startPoint exactly at k=startPoint, because
                    // k-baseSideOffset-2 is then baseSideOffset+1.
                    if(k>baseSideOffset+2)
                    {
                        val=-float.Parse(((ArrayList) mountainData[i])[baseSideOffset].ToString())
                        +float.Parse(((ArrayList) mountainData[i])[(int) (startPoint)].ToString());
                        val2=val/Mathf.Pow((baseSideOffset+1),2);
                        ((ArrayList) mountainData[i])[k]=float.Parse(((ArrayList) mountainData[i])[baseSideOffset].ToString())+val2*Mathf.Pow(k-baseSideOffset-2,2);
                    }
                }
            }
        }
        // The first sideDownOffset rows drop from the height of row sideDownOffset, reaching
        // -(maxLineHeight+heightOffset) at row 0.
        for(k=0; k<arrayWidth+2+1; k++)
        {
            for(i=0; i<sideDownOffset; i++)
            
            {
                val=float.Parse(((ArrayList) mountainData[sideDownOffset])[k].ToString())
                +GUISettingss.maxLineHeight
                +heightOffset;
                val2=-val/Mathf.Pow(sideDownOffset,2);
                ((ArrayList) mountainData[i])[k]=float.Parse(((ArrayList) mountainData[sideDownOffset])[k].ToString())+val2*Mathf.Pow(sideDownOffset-i,2);
            }
        }
        for(k=0; k<arrayWidth+2+1; k++)
        
        {
            // The mirror of the first end: the last rows drop from the height of row
            // arrayLength-sideDownOffset-1.
            for(i=arrayLength-sideDownOffset; i<arrayLength; i++)
            
            {
                val=float.Parse(((ArrayList) mountainData[arrayLength-sideDownOffset-1])[k].ToString())
                +GUISettingss.maxLineHeight
                +heightOffset;
                val2=-val/Mathf.Pow(sideDownOffset,2);
                ((ArrayList) mountainData[i])[k]=float.Parse(((ArrayList) mountainData[arrayLength-sideDownOffset-1])[k].ToString())+val2*Mathf.Pow(i-arrayLength+sideDownOffset,2);
            }
        }
    }
    
    /// <summary>
    /// Path for extensionFactor 1. The outer side is a parabola rising from the track to a noisy
    /// height that is smoothed along the track.
    /// </summary>
    public virtual void  SmoothSingle()
    {
        float val=0;
        float val2=0;
        int i=0;
        int k=0;
        float[] smoothed1=new float[arrayLength];
        float[] smoothed2=new float[arrayLength];
        // The track height is subtracted here so that the parabola further down, which adds it
        // back, ends at 0.25*maxLineHeight plus the noise.
        for(i=0; i<arrayLength; i++)
            smoothed1[i]=(GUISettingss.maxLineHeight*0.25f) - float.Parse(((ArrayList) mountainData[i])[baseSideOffset].ToString()) + 100 * (fractal.HybridMultifractal(i*scaleX + Time.time,baseSideOffset*scaleX + Time.time,offset));
        float total=0;
        int q=0;
        // A 7-point moving average; the first and last three values are copied unchanged because
        // their window would leave the array.
        for(i=0; i<arrayLength; i++)
        {
            if(i<3 || i>=arrayLength-3)
             smoothed2[i]=smoothed1[i];
            else
            {
                total=0;
                for(q=(i-3); q<=i+3; q++)
                 total=total + smoothed1[q];
                total=total / 7;
                smoothed2[i]=total;
            }
        }
        for(i=sideDownOffset; i<arrayLength-sideDownOffset; i++)
        
        {
            for(k=0; k<arrayWidth+3; k++)
            {
                if(k<baseSideOffset)
                {
                    val=float.Parse(((ArrayList) mountainData[i])[baseSideOffset].ToString())
                    +GUISettingss.maxLineHeight
                    +heightOffset;
                    val2=-val/Mathf.Pow(baseSideOffset,2);
                    ((ArrayList) mountainData[i])[k]=float.Parse(((ArrayList) mountainData[i])[baseSideOffset].ToString())+val2*Mathf.Pow(baseSideOffset-k-0.25f,2);
                }
                else
                {
                    if(k>baseSideOffset+2)
                    {
                        // At k=2*baseSideOffset+2, the term (k-baseSideOffset-2)² equals
                        // baseSideOffset², so the height there is the track height plus
                        // smoothed2[i], which is 0.25*maxLineHeight plus the smoothed noise.
                        val=smoothed2[i];
                        val2=val/Mathf.Pow(baseSideOffset,2);
                        ((ArrayList) mountainData[i])[k]=float.Parse(((ArrayList) mountainData[i])[baseSideOffset].ToString())+val2*Mathf.Pow(k-baseSideOffset-2,2);
                    }
                }
            }
        }
        for(k=0; k<arrayWidth+2+1; k++)
        {
            for(i=0; i<sideDownOffset; i++)
            
            {
                // In the end rows, the track columns and the left side fall off as in SmoothMore,
                // while the outer columns keep the parabola, built from each row's own padding
                // height.
                if(k<=baseSideOffset+2)
                {
                    val=float.Parse(((ArrayList) mountainData[sideDownOffset])[k].ToString())
                    +GUISettingss.maxLineHeight
                    +heightOffset;
                    val2=-val/Mathf.Pow(sideDownOffset,2);
                    ((ArrayList) mountainData[i])[k]=float.Parse(((ArrayList) mountainData[sideDownOffset])[k].ToString())+val2*Mathf.Pow(sideDownOffset-i,2);
                }
                else
                {
                    val=smoothed2[i];
                    val2=val/Mathf.Pow(baseSideOffset,2);
                    ((ArrayList) mountainData[i])[k]=float.Parse(((ArrayList) mountainData[i])[baseSideOffset].ToString())+val2*Mathf.Pow(k-baseSideOffset-2,2);
                }
            }
        }
        for(k=0; k<arrayWidth+2+1; k++)
        
        {
            for(i=arrayLength-sideDownOffset; i<arrayLength; i++)
            
            {
                if(k<=baseSideOffset+2)
                {
                    val=float.Parse(((ArrayList) mountainData[arrayLength-sideDownOffset-1])[k].ToString())
                    +GUISettingss.maxLineHeight
                    +heightOffset;
                    val2=-val/Mathf.Pow(sideDownOffset,2);
                    ((ArrayList) mountainData[i])[k]=float.Parse(((ArrayList) mountainData[arrayLength-sideDownOffset-1])[k].ToString())+val2*Mathf.Pow(i-arrayLength+sideDownOffset,2);
                }
                else
                {
                    val=smoothed2[i];
                    val2=val/Mathf.Pow(baseSideOffset,2);
                    ((ArrayList) mountainData[i])[k]=float.Parse(((ArrayList) mountainData[i])[baseSideOffset].ToString())+val2*Mathf.Pow(k-baseSideOffset-2,2);
                }
            }
        }
    }
    
    /// <summary>
    /// Turns mountainData into the terrain mesh, records which outer cells are flat and low enough
    /// for planting, and then builds the wall strip.
    /// </summary>
    public virtual void  GenerateMesh()
    {
        Mesh mesh=((MeshFilter) GetComponent(typeof(MeshFilter))).mesh;
        // Each row has arrayWidth+3 vertices, matching the length of the rows in mountainData.
        myMeshVertices=new Vector3[(arrayLength) * (arrayWidth+2+1)];
        int[] triangles=new int[(arrayLength-1) * (arrayWidth+2+1-1) * 6];
        Vector2[] uv=new Vector2[(arrayLength) * (arrayWidth+2+1)];
        // The spacing of the first two smoothed points is used for every row, so the x positions
        // are evenly spaced and the grid starts sideOffset steps before the first point.
        float xPosOffset=innerArray[1].x - innerArray[0].x;
        // Spacing across the outer columns; it is also used to divide the cross slopes below.
        float addOffset=GUISettingss.lineWidth * mountainWidthFactor * (1.0f / (lineSmoothFactor + 1.0f));
        float xStart=innerArray[0].x - xPosOffset * sideOffset;
        float zPosOffset=-mountainWidthFactor * GUISettingss.lineWidth * origBaseOffset;
        float slope1=0;
        float slope2=0;
        float slopeOut1=0;
        float slopeOut2=0;
        //Cells that can contain decorations
        canPlant=new bool[((arrayLength - (2 * sideDownOffset)) * (arrayWidth - baseSideOffset - 7))];
        float rowCount=(arrayLength - (2 * sideDownOffset));
        int i=0;
        int k=0;
        for(i=0; i<arrayLength; i++)
        {
            for(k=0; k<arrayWidth+2+1; k++)
            {
                // There are three bands across the grid. With lineWidth 10, an unscaled
                // baseSideOffset of 3 and lineSmoothFactor 2, the scaled value is 7. Left columns
                // 0 to 6 then lie at z from -40 to -20 in steps of 10/3, and track columns 7, 8
                // and 9 lie at -10, 0 and 10.
                if(k>baseSideOffset+2)
                {
                    myMeshVertices[k*arrayLength+i]=new Vector3(xStart+i*xPosOffset,float.Parse(((ArrayList) mountainData[i])[k].ToString()),zPosOffset+(k+baseSideOffset-origBaseOffset-1) * GUISettingss.lineWidth * mountainWidthFactor * (1.0f / (lineSmoothFactor + 1.0f)));
                    // The planting window skips the track, the first few columns after it, the
                    // last column and the end falloff rows, so all four neighbours used for the
                    // slopes exist.
                    if(k>=baseSideOffset+6 && k<(arrayWidth-1) && i>=sideDownOffset && i<arrayLength-sideDownOffset)
                    {
                        // The slopes to the previous and next row are divided by the row spacing,
                        // and the slopes to the neighbouring columns by addOffset; the steepest of
                        // the four decides the cell.
                        slope1=Mathf.Abs((float.Parse(((ArrayList) mountainData[i])[k].ToString()) - float.Parse(((ArrayList) mountainData[i-1])[k].ToString())) / xPosOffset);
                        slope2=Mathf.Abs((float.Parse(((ArrayList) mountainData[i+1])[k].ToString()) - float.Parse(((ArrayList) mountainData[i])[k].ToString())) / xPosOffset);
                        slopeOut1=Mathf.Abs((float.Parse(((ArrayList) mountainData[i])[k].ToString()) - float.Parse(((ArrayList) mountainData[i])[k-1].ToString())) / addOffset);
                        slopeOut2=Mathf.Abs((float.Parse(((ArrayList) mountainData[i])[k+1].ToString()) - float.Parse(((ArrayList) mountainData[i])[k].ToString())) / addOffset);
                        slope1=Mathf.Max(Mathf.Max(Mathf.Max(slope1,slope2),slopeOut1),slopeOut2);
                        canPlant[(int) ((k - baseSideOffset - 6) * rowCount + (i - sideDownOffset))]=slope1<maxSlope;
                        // Cells more than 300 above pondHeight are excluded even when they are
                        // flat.
                        if(float.Parse(((ArrayList) mountainData[i])[k].ToString())>pondHeight+300)
                         canPlant[(int) ((k - baseSideOffset - 6) * rowCount + (i - sideDownOffset))]=false;
                    }
                }
                else if(k<baseSideOffset)
                {
                    myMeshVertices[k*arrayLength+i]=new Vector3(xStart+i*xPosOffset,float.Parse(((ArrayList) mountainData[i])[k].ToString()),zPosOffset/mountainWidthFactor + k * GUISettingss.lineWidth*(1.0f / (lineSmoothFactor + 1.0f)));
                }
                else
                {myMeshVertices[k*arrayLength+i]=new Vector3(xStart + i * xPosOffset, float.Parse(((ArrayList) mountainData[i])[k].ToString()), zPosOffset / mountainWidthFactor + (k-baseSideOffset+origBaseOffset-1) * GUISettingss.lineWidth);}
            }
        }
        int triangPos=0;
        int j=0;
        int k2=0;
        // Each grid quad becomes two triangles that share the edge from (k2+1, j) to (k2, j+1).
        for(j=0; j<arrayLength-1; j++)
        {
            for(k2=0; k2<(arrayWidth+2+1-1); k2++)
            {
                triangles[triangPos]=k2*arrayLength+j;
                triangPos++;
                triangles[triangPos]=(k2+1)*arrayLength+j;
                triangPos++;
                triangles[triangPos]=k2*arrayLength+j+1;
                triangPos++;
                triangles[triangPos]=(k2+1)*arrayLength+j;
                triangPos++;
                triangles[triangPos]=(k2+1)*arrayLength+j+1;
                triangPos++;
                triangles[triangPos]=k2*arrayLength+j+1;
                triangPos++;
            }
        }
        // U runs from 0 to 1 along the track and V from 0 to 1 across it.
        float yMapping=1.0f / (arrayLength-1);
        float xMapping=1.0f / (arrayWidth+2+1-1);
        int p=0;
        int q=0;
        for(p=0; p<arrayLength; p++)
        {
            for(q=0; q<arrayWidth+2+1; q++)
            {
                uv[q*arrayLength+p]=new Vector2(p*yMapping,q*xMapping);
            }
        }
        mesh.vertices=myMeshVertices;
        mesh.triangles=triangles;
        mesh.uv=uv;
        GetComponent<Renderer>().material=MeshMaterial;
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        mesh.Optimize();
        // Normals are read only after RecalculateNormals; the grass placement uses them to tilt
        // each blade.
        myMeshNormals=mesh.normals;
        // The wall strip reads myMeshVertices, so it must be built after the vertices are set.
        GenerateFlat();
    }
    
    public virtual void  Update()
    {
        if(tpond)
        {
            // The pond shader's _Speed is 0 whenever Recorder.Instance reports a pause, the end of
            // playback or a stop, and 0.1 otherwise.
            if(Recorder.Instance.IsPause || Recorder.Instance.IsPlaybackEnded || Recorder.Instance.isStopping)
             tpond.renderer.material.SetFloat("_Speed",0.0f);
            else
             tpond.renderer.material.SetFloat("_Speed",0.1f);
        }
    }
    
    /// <summary>
    /// Runs up to its first yield inside ActivateTerrain and places the pond, trees, rocks and
    /// first grass band. The two grass bands are each merged into one mesh on later frames.
    /// </summary>
    public virtual IEnumerator GenerateDecorations()
    {
        // A temporary collider lets the rim raycasts below hit the terrain mesh.
        gameObject.AddComponent("MeshCollider");
        tpond=Instantiate(pond) as Transform;
        tpond.name="Pond";
        Vector3 vec=tpond.position;
        vec.y=pondHeight;
        tpond.position=vec;
        Mesh msh=((MeshFilter) tpond.GetComponent(typeof(MeshFilter))).mesh;
        Vector3[] meshVertices=msh.vertices;
        bool rimHitsGround=false;
        for(int mt=0; mt<meshVertices.Length; mt++)
        {
            // The pond mesh vertices are scaled by 900 and moved to the pond position; vertices
            // more than 850 from the centre count as the rim.
            meshVertices[mt]=meshVertices[mt]*900+tpond.position;
            if(Vector3.Distance(meshVertices[mt],tpond.position)>(900-50))
            {
                if(Physics.Raycast(meshVertices[mt],-Vector3.up))
                 rimHitsGround=true;
            }
        }
        // The pond is kept only when no downward ray from any rim vertex hits a collider.
        if(rimHitsGround)
         Destroy(tpond.gameObject);
        Destroy(GetComponent("MeshCollider"));
        // The trees and rocks pass steps through roughly a 10 by 10 set of cells, with a random
        // offset inside each cell.
        Transform objParent=treesParent;
        Transform tobj=null;
        //valore minimo = -0 , valore massimo = 10 offset per spawn degli alberi in
        //direzione positiva piu' o meno offset
        int k=0;
        int j=0;
        int row=0;
        int column=0;
        int decorationIndex=0;
        float angle=0;
        int cellIndex=0;
        int probPlant=8;
        int zOff=10;
        int collumns=10;
        int rows=10;
        int ii=0;
        int jj=0;
        int decCount=0;
        float rowCount=this.arrayLength-(this.sideDownOffset*2);
        // The planting area is divided into a coarse grid of about 10 by 10 cells, with steps of at
        // least 1 where the area is smaller than 10 in either direction.
        ii=Mathf.Max((this.arrayLength-(this.sideDownOffset*2))/collumns,1);
        jj=Mathf.Max((this.arrayWidth-7-this.baseSideOffset)/rows,1);
        int decCount2=0;
        for(k=this.sideDownOffset; k<this.arrayLength-this.sideDownOffset; k=k+ii)
        {
            decCount2++;
            decCount=0;
            for(j=this.baseSideOffset+6; j<this.arrayWidth-1; j=j+jj)
            {
                decCount++;
                decorationIndex=UnityEngine.Random.Range(0,this.decorations.Length);
                // The Random.Range int overload excludes its maximum, so rows move by -10 to 9, or
                // by 0 to 9 near the start, and odd columns also move 3 rows along.
                row=k+UnityEngine.Random.Range(k-zOff<=0 ? 0 : -zOff,zOff) + (j%2!=0?zOff/3:0);
                // The column moves by -1 or 0, or stays put when j is 1 or less.
                column=j+UnityEngine.Random.Range(j-1<=0 ? 0 : -1,1);
                //Fake filling holes in array
                cellIndex=(int) (((column-this.baseSideOffset-6)*rowCount + (row-this.sideDownOffset)));
                // Skipping the first four cells of passes 5 to 7 leaves an empty patch; the check
                // below also caps each pass at eight placements.
                if(decCount<5 && decCount2>4
                        && decCount2<8)
                {
                    continue;
                }
                if(decCount > 8)
                {
                    continue;
                }
                // Only jittered cells inside canPlant are used; index 0 is excluded as well.
                if(cellIndex>0 && cellIndex<canPlant.Length)
                
                {
                    // Random.Range(1,10) yields 1 to 9, so a plantable cell gets a decoration 7
                    // times in 9 and otherwise a rock.
                    if(this.canPlant[(int) ((column - this.baseSideOffset - 6) * rowCount + (row - this.sideDownOffset))]
                            &&
                            UnityEngine.Random.Range(1,10)<probPlant)
                    {
                        tobj=Instantiate(this.decorations[decorationIndex]) as Transform;
                        tobj.parent=objParent;
                        tobj.localPosition=this.myMeshVertices[column*this.arrayLength+row];
                        tobj.localScale=Vector3.one*UnityEngine.Random.Range(45f,65f);
                        tobj.localRotation=Quaternion.Euler(0.0f,(float) UnityEngine.Random.Range(0,360),0.0f);
                        plantsArr.Add(tobj);
                    }
                    else
                    {
                        // Rocks go wherever a cell is not planted, including steep or high cells,
                        // and have a random pitch and yaw.
                        tobj=Instantiate(this.rock) as Transform;
                        tobj.parent=objParent;
                        tobj.localPosition=this.myMeshVertices[column*this.arrayLength+row];
                        tobj.localScale=Vector3.one*UnityEngine.Random.Range(100f,200f);
                        tobj.localRotation=Quaternion.Euler(UnityEngine.Random.Range(0,360),UnityEngine.Random.Range(0,360),0.0f);
                        plantsArr.Add(tobj);
                    }
                }
            }
        }
        objParent=grassParent;
        k=0;
        j=0;
        row=0;
        column=0;
        decorationIndex=0;
        // Grass runs 8 rows into each end band, for columns 7 and 8, with 6 blades interpolated
        // toward the next column.
        row=this.sideDownOffset-8;
        while(row<this.arrayLength-this.sideDownOffset+8)
        {
            column=7;
            while(column<9)
            {
                for(j=0; j<6; j++)
                {
                    // Grass is added only where neighbouring vertices along the track are within
                    // 30 units, which avoids steep or stretched spots. row starts 8 rows before
                    // sideDownOffset, so sideDownOffset must be at least 9.
                    if(Vector3.Distance(myMeshVertices[column*this.arrayLength+row],myMeshVertices[column*this.arrayLength+row-1])<=30)
                    {
                        tobj=Instantiate(foliage[0]) as Transform;
                        tobj.parent=objParent;
                        tobj.localPosition=Vector3.Lerp(myMeshVertices[column*this.arrayLength+row],myMeshVertices[(column+1)*this.arrayLength+row],j/6.0f);
                        // Blades on column 7 are lowered progressively, from -10 for the first to
                        // 0 for the last.
                        if(column==7)
                         tobj.Translate(new Vector3(0,-10+(2*j),0));
                        // Rolls each blade about z so that its up axis follows the vertex normal
                        // projected onto the x-y plane.
                        angle=Mathf.Rad2Deg * Mathf.Atan2(myMeshNormals[column*this.arrayLength + row].y,myMeshNormals[column*this.arrayLength + row].x) - 90;
                        vec=tobj.localEulerAngles;
                        vec.z=angle;
                        tobj.localEulerAngles=vec;
                        tobj.localScale=new Vector3(3,1,3)*UnityEngine.Random.Range(12f,15f);
                        tobj.Rotate(0,UnityEngine.Random.Range(0,360),0);
                        plantsArr.Add(tobj);
                    }
                }
                column++;
            }
            row++;
        }
        canPlant=null;
        tobj=null;
        // One frame passes before merging, so the new grass objects are present for the search
        // below.
        yield return null;
        //combine mesh
        MeshFilter[] meshFilters=objParent.GetComponentsInChildren<MeshFilter>();
        // GetComponentsInChildren also returns the parent's own MeshFilter, so its current mesh is
        // merged in, and the parent is deactivated along with the blades.
        CombineInstance[] combine=new CombineInstance[meshFilters.Length];
        for(int i=0; i<meshFilters.Length; i++)
        {
            combine[i].mesh=meshFilters[i].sharedMesh;
            combine[i].transform=meshFilters[i].transform.localToWorldMatrix;
            meshFilters[i].gameObject.active=false;
        }
        ((MeshFilter) objParent.GetComponent(typeof(MeshFilter))).mesh=new Mesh();
        ((MeshFilter) objParent.GetComponent(typeof(MeshFilter))).mesh.CombineMeshes(combine);
        // The parent is reactivated so that the merged mesh on its own MeshFilter renders.
        objParent.gameObject.active=true;
        objParent=grassParent2;
        k=0;
        j=0;
        row=0;
        column=0;
        decorationIndex=0;
        row=this.sideDownOffset-8;
        //Vertical lines Spawner
        while(row<this.arrayLength-this.sideDownOffset+8)
        {
            // The second band uses columns 11 and 12 with foliage[1]; blades on column 12 are
            // lowered by 1.5 per step.
            column=11;
            while(column<13)
            {
                for(j=0; j<6; j++)
                {
                    if(Vector3.Distance(myMeshVertices[column*this.arrayLength+row],myMeshVertices[column*this.arrayLength+row-1])<=30)
                    {
                        tobj=Instantiate(foliage[1]) as Transform;
                        tobj.parent=objParent;
                        tobj.localPosition=Vector3.Lerp(myMeshVertices[column*this.arrayLength+row],myMeshVertices[(column+1)*this.arrayLength+row],j/6.0f);
                        if(column==12)
                         tobj.Translate(new Vector3(0,-(1.5f*j),0));
                        angle=Mathf.Rad2Deg * Mathf.Atan2(myMeshNormals[column*this.arrayLength + row].y,myMeshNormals[column*this.arrayLength + row].x) - 90;
                        vec=tobj.localEulerAngles;
                        vec.z=angle;
                        tobj.localEulerAngles=vec;
                        tobj.localScale=new Vector3(3,1,3)*UnityEngine.Random.Range(12f,15f);
                        tobj.Rotate(0,UnityEngine.Random.Range(0,360),0);
                        plantsArr.Add(tobj);
                    }
                }
                column++;
            }
            row++;
        }
        canPlant=null;
        tobj=null;
        yield return null;
        meshFilters=objParent.GetComponentsInChildren<MeshFilter>();
        combine=new CombineInstance[meshFilters.Length];
        for(int i=0; i<meshFilters.Length; i++)
        {
            combine[i].mesh=meshFilters[i].sharedMesh;
            combine[i].transform=meshFilters[i].transform.localToWorldMatrix;
            meshFilters[i].gameObject.active=false;
        }
        ((MeshFilter) objParent.GetComponent(typeof(MeshFilter))).mesh=new Mesh();
        ((MeshFilter) objParent.GetComponent(typeof(MeshFilter))).mesh.CombineMeshes(combine);
        objParent.gameObject.active=true;
    }
    
    /// <summary>
    /// Lays one BoxCollider per segment along the first track column, rotated to its slope and
    /// stretched to its length, under a container that shares this object's parent.
    /// </summary>
    public virtual void  GenerateCollider()
    {
        Vector3 prevPoint=new Vector3();
        Vector3 currPoint=new Vector3();
        Vector3 dx=new Vector3();
        float angle=0;
        float newDist=0;
        myColliderObj=new GameObject("ColliderContainer").transform;
        myColliderObj.parent=this.transform.parent;
        myColliderObj.position=Vector3.zero;
        // Segment i joins rows i and i+1, so myColliderOffset must be at least 2, and 1 or more
        // for the first index to exist.
        for(int i=myColliderOffset-1; i<arrayLength-myColliderOffset+1; i++)
        {
            prevPoint=myMeshVertices[baseSideOffset*arrayLength+i];
            currPoint=myMeshVertices[baseSideOffset*arrayLength+i+1];
            dx=currPoint-prevPoint;
            newDist=dx.magnitude;
            // Setting z before taking the midpoint moves the box 100 units along z from the track
            // edge; the angle uses only x and y, so z does not affect it.
            dx.z=200.0f;
            angle=Mathf.Rad2Deg * Mathf.Atan2(dx.y,dx.x);
            dx=prevPoint+dx*0.5f;
            intCubeCol=(GameObject) Instantiate(cubeCol,dx,Quaternion.Euler(0,0,angle));
            // Moves each box 12.5 units down along its own tilted up axis.
            intCubeCol.transform.position=intCubeCol.transform.position-intCubeCol.transform.up*12.5f;
            intCubeCol.transform.parent=myColliderObj.transform;
            Vector3 colScale=intCubeCol.transform.localScale;
            // The x scale is set to the segment length.
            colScale.x=newDist;
            intCubeCol.transform.localScale=colScale;
            ((BoxCollider) intCubeCol.GetComponent(typeof(BoxCollider))).material=physMaterial;
        }
    }
    
    /// <summary>
    /// Builds an alpha map in which every grid cell becomes a 3 by 6 block of pixels: the track is
    /// opaque, and the sides get noise that strengthens with the cross-slope.
    /// </summary>
    public virtual void  CreateSecondBlendmap()
    {
        blendTexture=new Texture2D(arrayLength*3+0,(arrayWidth+2)*6+0);
        float time=0.0f;
        float lacunarity1=6.28f;
        float h=0.58f;
        float octaves1=8.319f;
        float offset=1.04f;
        float scale1=0.09f;
        perlin=new Perlin();
        // This replaces the fractal field, so any later noise call uses these constants instead of
        // the inspector values.
        fractal=new FractalNoise(h,lacunarity1,octaves1,perlin);
        float num=0;
        float zVal=0;
        int i=0;
        int j=0;
        int i2=0;
        int j2=0;
        int px=0;
        int py=0;
        Color texPixel=new Color(1,1,1,1);
        for(i=0; i<arrayLength; i++)
        {
            for(j=0; j<(arrayWidth+2); j++)
            {
                if(j>=baseSideOffset+2)
                {
                    // zVal is the height step from the previous column in the same row.
                    zVal=(float.Parse(((ArrayList) mountainData[i])[j].ToString()) - float.Parse(((ArrayList) mountainData[i])[j-1].ToString()));
                    // Steps of 200 or more get a fixed alpha of 0.6.
                    if(!(Mathf.Abs(zVal)<200))
                    {
                        for(px=i2; px < i2 + 3; px++)
                        {
                            for(py=j2; py < j2 + 6; py++)
                            {
                                texPixel=new Color(1,1,1,0.6f);
                                blendTexture.SetPixel(px,py,texPixel);
                            }
                        }
                    }
                    else
                    {
                        for(px=i2; px < i2 + 3; px++)
                        {
                            for(py=j2; py < j2 + 6; py++)
                            {
                                time=Time.deltaTime;
                                // The alpha rises within the block: with a zVal of 100 and py-j2
                                // of 5, the added term is 0.005*100*0.05*5=0.125.
                                num=fractal.HybridMultifractal(px*scale1+time*0.6f,py*scale1+time*0.6f,offset) * 0.3f + ( (0.005f * Mathf.Abs(zVal) * 0.05f) * (py - j2) );
                                texPixel=new Color(1,1,1,num);
                                blendTexture.SetPixel(px,py,texPixel);
                            }
                        }
                    }
                }
                else if(j<baseSideOffset)
                {
                    for(px=i2; px < i2 + 3; px++)
                    {
                        for(py=j2; py < j2 + 6; py++)
                        {
                            time=Time.deltaTime;
                            num=fractal.HybridMultifractal(px*scale1+time*0.6f,py*scale1+time*0.6f,offset) * 0.3f;
                            texPixel=new Color(1,1,1,num);
                            blendTexture.SetPixel(px,py,texPixel);
                        }
                    }
                }
                else
                {
                    // Track columns baseSideOffset and baseSideOffset+1 are fully opaque.
                    for(px=i2; px < i2 + 3; px++)
                    {
                        for(py=j2; py < j2 + 6; py++)
                        {
                            texPixel=new Color(1,1,1,1);
                            blendTexture.SetPixel(px,py,texPixel);
                        }
                    }
                }
                j2=j2+6;
            }
            i2=i2+3;
            j2=0;
        }
        blendTexture.Apply();
        GetComponent<Renderer>().material.SetTexture("_BlendMap1",blendTexture);
    }
    
    /// <summary>
    /// Builds a mask in which every grid cell is a 10 by 20 block of pixels; columns baseSideOffset
    /// and baseSideOffset+1 are transparent and all others are opaque.
    /// </summary>
    public virtual void  CreateTrackmap()
    {
        trackTexture=new Texture2D(arrayLength*10,(arrayWidth+2)*20);
        float alpha=0;
        int i=0;
        int j=0;
        int d1=0;
        int d2=0;
        int p1=0;
        int p2=0;
        for(i=0; i<arrayLength; i++)
        {
            for(j=0; j<(arrayWidth+2); j++)
            {
                alpha=1;
                if(j==baseSideOffset || j==baseSideOffset+1)
                 alpha=0;
                
                for(d1=p1; d1 <= p1 + 9; d1++)
                {for(d2=p2; d2 <= p2 + 19; d2++)
                 trackTexture.SetPixel(d1,d2,new Color(1,1,1,alpha));}

                p2=p2+20;
            }
            p1=p1+10;
            p2=0;
        }
        
        trackTexture.Apply();
        
        GetComponent<Renderer>().material.SetTexture("_TrackMap",trackTexture);
    }
    
    /// <summary>
    /// Builds a vertical strip that hangs from the first track column down to y=-3000 and is shaded
    /// with insideMaterial without shadows.
    /// </summary>
    public virtual void  GenerateFlat()
    {
        flatInside=new GameObject();
        flatInside.name="FlatInside";
        flatInside.transform.parent=this.transform;
        flatInside.transform.localPosition=Vector3.zero;
        Mesh mesh=new Mesh();
        Vector3[] vertices=new Vector3[(arrayLength) * (2)];
        int[] triangles=new int[(arrayLength-1) * (1) * 6];
        Vector2[] uv=new Vector2[(arrayLength) * (2)];
        int i=0;
        int j=0;
        for(i=0; i<arrayLength; i++)
        {
            for(j=0; j<2; j++)
            {
                if(j==0)
                {
                    // The bottom vertex takes the x of the matching column-0 vertex and the z of
                    // the track edge, so it lies directly under the top vertex.
                    vertices[i]=myMeshVertices[i];
                    vertices[i].z=myMeshVertices[baseSideOffset*arrayLength+i].z;
                    vertices[i].y=-3000;
                }
                else
                {
                    // The top row reuses the vertices of the first track column.
                    vertices[arrayLength+i]=myMeshVertices[baseSideOffset*arrayLength+i];
                }
            }
        }
        int triangPos=0;
        int j2=0;
        int i2=0;
        // Same two-triangle quad layout as GenerateMesh, with only one column.
        for(j2=0; j2<arrayLength-1; j2++)
        {
            for(i2=0; i2<1; i2++)
            {
                triangles[triangPos]=i2*arrayLength+j2;
                triangPos++;
                triangles[triangPos]=(i2+1)*arrayLength+j2;
                triangPos++;
                triangles[triangPos]=i2*arrayLength+j2+1;
                triangPos++;
                triangles[triangPos]=(i2+1)*arrayLength+j2;
                triangPos++;
                triangles[triangPos]=(i2+1)*arrayLength+j2+1;
                triangPos++;
                triangles[triangPos]=i2*arrayLength+j2+1;
                triangPos++;
            }
        }
        float yMapping=1.0f / (arrayLength-1);
        float xMapping=1.0f / (1);
        int a=0;
        int b=0;
        for(a=0; a<arrayLength; a++)
        {
            for(b=0; b<2; b++)
            {
                uv[b*arrayLength+a]=new Vector2(a*yMapping,b*xMapping);
            }
        }
        mesh.vertices=vertices;
        mesh.triangles=triangles;
        mesh.uv=uv;
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        ((MeshFilter) flatInside.AddComponent(typeof(MeshFilter))).mesh=mesh;
        MeshRenderer ren=((MeshRenderer) flatInside.AddComponent(typeof(MeshRenderer)));
        ren.material=insideMaterial;
        ren.castShadows=false;
        ren.receiveShadows=false;
    }
    
    public virtual void  Main()
    {}
}
