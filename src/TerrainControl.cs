/*
 * Switches the scene between four terrain sets and rebuilds the objects that go with the chosen
 * one. Objects tagged "Tree" and "Bird" are removed, the matching terrain component is activated,
 * goal markers are replaced, and in the "Game" level wind, night-mode light posts and birds are
 * added. ActivateTerrain stores the index in currentIndex, which ReloadTerrain and the getters
 * read, so they serve the last activated terrain. Update hides the chosen wind while the Recorder
 * is paused, stopping or has ended playback.
 */
using UnityEngine;
using System;

public class TerrainControl : MonoBehaviour
{
    public GameObject starterPoint;
    public GameObject enderPoint;

    public GameObject[] terrains;
    public Transform lightPost;

    public float postHeight;
    public int numOfPosts;

    public AudioClip[] obstacleSounds;

    public Texture2D[] imagesTerrain;
    public GameObject[] obstaclesTerrain;

    public Material[] obstaclesMaterials;
    public Material[] postMaterials;

    public GameObject[] birds;
    public GameObject[] winds;

    public SkyGroundControl skyGroundCtrl;

    /// <summary>
    /// Starts at 0, so the getters return the entries at position 0 until a terrain is activated.
    /// </summary>
    private int currentIndex = 0;

    /// <summary>
    /// The spawned goal markers get these names so that the next activation can find and destroy
    /// the previous ones.
    /// </summary>
    private String startPointName = "StartGoal";
    private String endPointName = "EndGoal";

    /// <summary>
    /// Set only when wind is enabled in the "Game" level; while it is null, Update does nothing.
    /// </summary>
    private GameObject theWind;

    public void Start()
    {
    }

    public void Update()
    {
        if (theWind)
        {
            if ((Recorder.Instance.IsPause) || (Recorder.Instance.IsPlaybackEnded) || (Recorder.Instance.isStopping))
            {
                if (theWind.active) theWind.active = false;
            }
            else
            {
                if (!theWind.active) theWind.active = true;
            }
        }
    }

    /// <summary>
    /// Every terrain is deactivated first, so only one is active afterwards; terrains needs at
    /// least four entries, holding MountainChain, DesertDunes, MountainPath and WoodTrack in that
    /// order.
    /// </summary>
    public void ActivateTerrain(int index)
    {
        (terrains[0].GetComponent(typeof(MountainChain)) as MountainChain).DeactivateTerrain();
        (terrains[1].GetComponent(typeof(DesertDunes)) as DesertDunes).DeactivateTerrain();
        (terrains[2].GetComponent(typeof(MountainPath)) as MountainPath).DeactivateTerrain();
        (terrains[3].GetComponent(typeof(WoodTrack)) as WoodTrack).DeactivateTerrain();

        // On the first call in "Game", the saved selection replaces the argument if it is in
        // range; firstTime is cleared at the end of every call, so the replacement happens only
        // once.
        if ((Application.loadedLevelName == "Game") && (GUISettingss.firstTime) && (GUISettingss.selectedTerrain < terrains.Length)) index = GUISettingss.selectedTerrain;
        skyGroundCtrl.ActivateSkyGround(index);

        // An index past the terrain list keeps the sky and ground as they are and skips everything else.
        if(index < terrains.Length)
        {
        	GameObject[] obstacles = GameObject.FindGameObjectsWithTag("Tree");
	        foreach (GameObject obs in obstacles)
	            Destroy(obs);

            if (index == 0) (terrains[index].GetComponent(typeof(MountainChain)) as MountainChain).ActivateTerrain();
            else if (index == 1) (terrains[index].GetComponent(typeof(DesertDunes)) as DesertDunes).ActivateTerrain();
            else if (index == 2) (terrains[index].GetComponent(typeof(MountainPath)) as MountainPath).ActivateTerrain();
            else (terrains[index].GetComponent(typeof(WoodTrack)) as WoodTrack).ActivateTerrain();

            if ((!GUISettingss.fasterRender) && (Application.loadedLevelName == "Game"))
            {
            	winds[0].active = false;
            	winds[1].active = false;
            	winds[2].active = false;
            	winds[3].active = false;
            	// winds needs four entries, and index must be below four here.
            	winds[index].active = true;
            	theWind = winds[index];
            }



			if ((Application.loadedLevelName == "Game") && (GUISettingss.nightMode))
	        {
	        	Transform light = null;
	        		        	
	        	// Posts divide the track's x span into numOfPosts+1 equal gaps: x from 0 to 1000
	        	// with 4 posts gives a spacing of 200 and posts at 200, 400, 600 and 800, all at z
	        	// 150.
	        	float postSpacing = ((GUISettingss.currentTrackPoints[GUISettingss.currentTrackPoints.Length - 1].x - GUISettingss.currentTrackPoints[0].x)/(float)(numOfPosts+1));
	        	
	        	Vector3 position = new Vector3(postSpacing + GUISettingss.currentTrackPoints[0].x, 0, 150);

	        	// Each post's height comes from a track point taken in steps of incPt: 50 points
	        	// and 4 posts give points 10, 20, 30 and 40, each raised by postHeight.
	        	int incPt = (GUISettingss.currentTrackPoints.Length/(numOfPosts+1));
	        	int hgPt = incPt;
	            
	            for (int i = 0; i < numOfPosts; i++)
	            {
	            	position.y = GUISettingss.currentTrackPoints[hgPt].y + postHeight;

	                light = Instantiate(lightPost, position, Quaternion.identity) as Transform;
	                (light.Find("Farol")).gameObject.renderer.material = obstaclesMaterials[index];
	                (light.Find("Column")).gameObject.renderer.material = postMaterials[index];
	                position.x += postSpacing;
	                hgPt += incPt;
	            }
	        }

            // Set only inside this branch, so an out-of-range index leaves the previous terrain's
            // value in place.
            currentIndex = index;

            // Objects named "StartPoint" and "EndPoint" must exist, because their positions place
            // the goals.
            GameObject starter = GameObject.Find("StartPoint");
            GameObject ender = GameObject.Find("EndPoint");

            Destroy(GameObject.Find(startPointName));
            Destroy(GameObject.Find(endPointName));

            GameObject pt;
            pt = Instantiate(starterPoint, starter.transform.position, Quaternion.identity) as GameObject;
            pt.name = startPointName;
            starter.renderer.enabled = false;

            Vector3 startPos = pt.transform.position;
            // The start goal is moved 100 units back along x, and the end goal 100 units forward.
            startPos.x = ( startPos.x - 100);
            pt.transform.position = startPos;

            pt = Instantiate(enderPoint, ender.transform.position, Quaternion.identity) as GameObject;
            pt.name = endPointName;
            Vector3 endPos = pt.transform.position;
            endPos.x = ( endPos.x + 100);
            pt.transform.position = endPos;
            ender.renderer.enabled = false;

            GameObject[] birdObj = GameObject.FindGameObjectsWithTag("Bird");
            foreach (GameObject bird in birdObj)
                Destroy(bird);

            if ((!GUISettingss.fasterRender) && (Application.loadedLevelName == "Game"))
            {
	            // The integer Range excludes its upper bound, so this spawns 5 to 9 birds.
	            int numBirds = UnityEngine.Random.Range(5, 10);
	            for (int i = 0; i < numBirds; i++)
	            {
	                // x lies within 80% of birdLimitX on either side, height is 1.5 times
	                // birdLimitY, and z runs from -0.7 to 3 times birdLimitZ.
	                GameObject bird = Instantiate(birds[index], new Vector3(UnityEngine.Random.Range(-GUISettingss.birdLimitX * 0.8f, GUISettingss.birdLimitX * 0.8f), GUISettingss.birdLimitY * 1.5f, UnityEngine.Random.Range(-GUISettingss.birdLimitZ * 0.7f, GUISettingss.birdLimitZ * 3f)), Quaternion.identity) as GameObject;
	                // Only the first bird keeps its AudioSource, so a single bird sound plays.
	                if (i > 0){
	                    AudioSource aSound = bird.GetComponentInChildren(typeof(AudioSource)) as AudioSource;
	                    Destroy(aSound);
	                }
	            }
	        }
        }

        GUISettingss.firstTime = false;
    }

    /// <summary>
    /// Rebuilds only the current terrain and the sky and ground; obstacles, posts, goals and birds
    /// are left as they are.
    /// </summary>
    public void ReloadTerrain()
    {
        skyGroundCtrl.ReloadSkyGround();

        if (currentIndex == 0)
        {
            (terrains[currentIndex].GetComponent(typeof(MountainChain)) as MountainChain).DeactivateTerrain();
            (terrains[currentIndex].GetComponent(typeof(MountainChain)) as MountainChain).ActivateTerrain();
        }
        else if (currentIndex == 1)
        {
            (terrains[currentIndex].GetComponent(typeof(DesertDunes)) as DesertDunes).DeactivateTerrain();
            (terrains[currentIndex].GetComponent(typeof(DesertDunes)) as DesertDunes).ActivateTerrain();
        }
        else if (currentIndex == 2)
        {
            (terrains[currentIndex].GetComponent(typeof(MountainPath)) as MountainPath).DeactivateTerrain();
            (terrains[currentIndex].GetComponent(typeof(MountainPath)) as MountainPath).ActivateTerrain();
        }
        else
        {
            (terrains[currentIndex].GetComponent(typeof(WoodTrack)) as WoodTrack).DeactivateTerrain();
            (terrains[currentIndex].GetComponent(typeof(WoodTrack)) as WoodTrack).ActivateTerrain();
        }
    }

    public Texture2D[] GetTerrainImages()
    {
        return imagesTerrain;
    }

    public GameObject[] GetTerrainObjects()
    {
        return obstaclesTerrain;
    }

    /// <summary>
    /// These getters index their arrays with currentIndex, so each array needs an entry for every
    /// terrain.
    /// </summary>
    public Material GetMaterial()
    {
        return obstaclesMaterials[currentIndex];
    }

    public int GetTerrainIndex()
    {
        return currentIndex;
    }

    public AudioClip GetObstacleSound()
    {
        return obstacleSounds[currentIndex];
    }

}
