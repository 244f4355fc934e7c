using UnityEngine;


[System.Serializable]
public class SkyGroundControl : MonoBehaviour {
	public GameObject skyCone;
	public Material[] skyboxes;
	public Material[] clouds;
	public GameObject[] grounds;
	
	private int currentIndex;
	
	public virtual void ActivateSkyGround (int index){
		if(index >= grounds.Length) return; // past the list (the editor's Reset): sky and ground stay as they are
		if(index == 3)skyCone.SetActive(false);
		else skyCone.SetActive(true);
		
		int nightOffset = 0;
		if(Application.loadedLevelName == "Game" && GUISettingss.nightMode == true) nightOffset = 4;
		// Night materials sit 4 entries after their day ones, so skyboxes and clouds need index+5
		// entries in that case.
		RenderSettings.skybox = skyboxes[index+nightOffset]; //first for day, second for night
		skyCone.renderer.material = clouds[index+nightOffset]; //first for day, second for night
		for(int i = 0; i < grounds.Length; i++)grounds[i].SetActive(false);
		grounds[index].SetActive(true);
		currentIndex = index;
	}
	
	/// <summary>
	/// Uses currentIndex without the night offset, so this always restores the day materials.
	/// </summary>
	public virtual void ReloadSkyGround (){
		if(currentIndex == 3)skyCone.SetActive(false);
		else skyCone.SetActive(true);
		RenderSettings.skybox = skyboxes[currentIndex]; 
		skyCone.renderer.material = clouds[currentIndex];
		for(int i = 0; i < grounds.Length; i++)grounds[i].SetActive(false);
		grounds[currentIndex].SetActive(true);
	}
}
