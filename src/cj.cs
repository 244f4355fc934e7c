/*
 * Drives the startup scene by playing an intro movie and loading saved settings, login details and
 * per-player choices from PlayerPrefs into static fields. After one second it marks the game
 * unlocked unless this is the lite build, then sets allchecks. Update loads the Game scene once
 * both allchecks and Splash.copyDone are true, while OnGUI draws the movie scaled to a fixed
 * reference width.
 */
using UnityEngine;
using System;
using System.Collections;

public class cj : MonoBehaviour {

	public MovieTexture MyVideoTexture;
	public bool lite, ps3;
	public static bool allchecks=false;
	public GUISkin skinPS3;

	public virtual void Start () {
		allchecks=false;
		GUIAbout.macappstore=true;
		StartCoroutine(InitializeGame());
	}
	
	
	public virtual IEnumerator InitializeGame(){
		if (!MyVideoTexture.isPlaying){
			MyVideoTexture.Play();
			audio.Play();
		}
		
		GUISettingss.volumeFX=PlayerPrefs.GetFloat("VolumeFX", 1.0f);
		GUISettingss.volumeBG=PlayerPrefs.GetFloat("VolumeBG", 0.5f);
		GUISettingss.trackName=PlayerPrefs.GetString("Track", "01 - Basics_Bumps");
		GUISettingss.trackType=PlayerPrefs.GetInt("TrackType", 0);
		GUISettingss.selectedTerrain=PlayerPrefs.GetInt("Terrain", 0);
		GUISettingss.showInstructions=PlayerPrefs.GetInt("ShowInstructions", 1) == 1;
		GUISettingss.fastRender=PlayerPrefs.GetInt("FastRender", 1) == 1;
		GUISettingss.nightMode=PlayerPrefs.GetInt("NightMode", 0) == 1;
		GUISettingss.fasterRender=PlayerPrefs.GetInt("FasterRender", 1) == 1;
		GUISettingss.showNavBar=PlayerPrefs.GetInt("NavigationBar", 1) == 1;
		GUISettingss.showSetBar=PlayerPrefs.GetInt("SettingsBar", 1) == 1;
		// A saved game mode is discarded outside the ps3 build; mode 0 means single player and any
		// other value turns multiplayer on.
		GUISettingss.gameMode=PlayerPrefs.GetInt("GameMode", 0);if (!ps3) GUISettingss.gameMode=0;
		if (GUISettingss.gameMode == 0 ) GUISettingss.multiplayer=false; else GUISettingss.multiplayer=true;
		GUISettingss.pilot[0]=PlayerPrefs.GetInt("Pilot1", 1);
		GUISettingss.pilot[1]=PlayerPrefs.GetInt("Pilot2", 3);
		GUISettingss.bike[0]=PlayerPrefs.GetInt("Bike1", 0);
		GUISettingss.bike[1]=PlayerPrefs.GetInt("Bike2", 1);
		GUISettingss.riderStyle[0]=PlayerPrefs.GetInt("RiderStyle1", 0);
		GUISettingss.riderStyle[1]=PlayerPrefs.GetInt("RiderStyle2", 0);
		GUISettingss.bikeStyle[0]=PlayerPrefs.GetInt("BikeStyle1", 0);
		GUISettingss.bikeStyle[1]=PlayerPrefs.GetInt("BikeStyle2", 0);
		// Track times are kept as one string split on a separator character; rated tracks are
		// stored one per line, with an empty default.
		GUISettingss.trackTimeList=new UnityScript.Lang.Array(PlayerPrefs.GetString("TrackTimes").Split("»"[0]));
		GUISettingss.ratedTracks=(UnityScript.Lang.Array)PlayerPrefs.GetString("RatedTracks", String.Empty).Split("\n"[0]);

		GUIQuabetix.username=PlayerPrefs.GetString("Username", "Username");
		GUIQuabetix.password=PlayerPrefs.GetString("Password", "Password");

		GUISettingss.lite=lite;
		GUISettingss.ps3=ps3;
		
		// Unlocked and allchecks are set only after this wait, so Update cannot leave the scene
		// earlier.
		yield return new WaitForSeconds(1);
		GUIAbout.unlocked=!lite;
		allchecks=true;			
	}

	
	public virtual void Update () {
		if (allchecks && Splash.copyDone) {
					Application.LoadLevel ("Game");
			
		}
	}
	
	public virtual void OnGUI(){
		// Scales the GUI so that widthLimit units span the full screen width.
		GUI.matrix  = Matrix4x4.TRS  ( Vector3.zero, Quaternion.AngleAxis (0 , new Vector3(0,1,0)), new Vector3(1f*Screen.width/GUISettingss.widthLimit , 1f*Screen.width/GUISettingss.widthLimit , 1));
		var width = GUISettingss.widthLimit;
		// Height follows the screen aspect, e.g. widthLimit 1024 on 1920x1080 gives 576, which
		// centres the 600x400 movie box.
		var height = GUISettingss.widthLimit*Screen.height/Screen.width;
			GUI.Box(new Rect(width/2-300, height/2-200, 600,400), MyVideoTexture, GUIStyle.none);
			if (ps3) {GUI.skin=skinPS3;GUI.Label(new Rect(width*.5f -200, height-80, 400,50), "Put on your Oculus Rift goggles");
			}
			
	}	
	
}
