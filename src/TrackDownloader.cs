/*
 * Fetches the online and PS3 track lists and downloads single track files, keeping one persistent
 * instance. Each list fetch reads a pointer file whose text is a base path, reads tracks.txt from
 * it, saves a local copy and passes the lines to TrackRepository, falling back to its stored list
 * on failure. Callers run a download coroutine, then poll isTrackLoaded and the error flags before
 * reading trackData.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class TrackDownloader : MonoBehaviour 
{

	public byte[] trackData;
	

	public bool isTrackLoaded;
	
	public bool isListLoaded;
	public bool isListLoadedPS3;

	public bool errorLoading;
	public bool errorLoadingPS3;

	string serverURL;
	string trackPath;
	
	string serverURLPS3;
	string trackPathPS3;
	
	static TrackDownloader instance;
	static bool loadedOnce;

	WWW track;

	string[] trackList;
	string[] trackListPs3;
	

	bool isOffline;
	bool isOfflinePS3;

	

	public TrackDownloader()	
	{

		// Starts true so nothing waits on a download that was never requested.
		isTrackLoaded = true;
		
		serverURL = "http://www.quabetix.com/Motorbike/Tracks/tracksurl.txt";
		serverURLPS3 = "http://www.quabetix.com/Motorbike/PS3Tracks/tracksurl.txt";
				

	}




	
	void Awake () 
	{

		// The static flag keeps later copies, such as after a scene reload, from starting a second
		// fetch, though they are not destroyed.
		if (loadedOnce)	return;

		loadedOnce = true;

		DontDestroyOnLoad(gameObject);

		instance = this;


		StartCoroutine (GetTracks());
		
		

	}

	public IEnumerator GetTracks()
	{
		

		StartCoroutine (GetTracksOnline());
		
		// The PS3 fetch starts 12 seconds later and still waits for the main list to finish.
		yield return new WaitForSeconds (12f);

		if (GUISettingss.ps3) StartCoroutine	(GetPS3TracksOnline());

	}

	// GET INSTANCE

	public static TrackDownloader GetInstance()
	{
		
		// Null until the first Awake has run.
		return instance;

	}
	
	IEnumerator GetTracksOnline()
	{
		
		isListLoaded = false;
		
		errorLoading = false;
		
		yield return new WaitForSeconds (1);

		var tr = new Track();

		// The stored list is kept as the fallback if either request fails.
		trackList = TrackRepository.Instance.GetOnlineTrackList();
		
		var page = new WWW(serverURL);

		yield return page;
		
		// A reply containing "</" is taken as an HTML error page, not the expected text.
		if(!string.IsNullOrEmpty(page.error) || page.text.Contains("</")) 
		{

			if (trackList == null)
				trackList = new string[0];
			

			isOffline = true;
			
		}
		
		
		else
		{	

			
			
			// The reply is a base path; tracks.txt and each .trk name are appended to it.
			trackPath = page.text;
			
			
			
			page = new WWW	(trackPath + "tracks.txt");
			
			yield return page;	

			if(!string.IsNullOrEmpty(page.error) || page.text.Contains("</")) 
			{

				if (trackList == null)
					trackList = new string[0];
				

				isOffline = true;
				
				
			}

			else
			{

				
				isListLoaded = false;	
				
				trackList = Regex.Split (page.text,"\n");	

				// Replacing the local copy lets a later offline start use this list.
				File.Delete (tr.GetOfflineDirectoryPath() + "/tracks.txt");	
				File.WriteAllText(tr.GetOfflineDirectoryPath() + "/tracks.txt", page.text);	

			}	
			
			
			
		}	
			
		// Processing finishes asynchronously, so the loop below yields one frame at a time until
		// it reports completion.
		TrackRepository.Instance.ProcessTrackList(trackList);
			
		while (!TrackRepository.Instance.IsTaskComplete) yield return null;

		GUISettingss.onlineTrackList = TrackRepository.Instance.TrackList;
		trackList	= null;
		isListLoaded = true;		
		

	}
	
	public IEnumerator DownloadTrack (string trackName)
	{
		
		// Set when either list request failed, so no request is made and only the error flag is
		// raised.
		if (isOffline)	
		{
			
			errorLoading = true;
			
			yield break;
			
		}
		
		isTrackLoaded = false;
		
		errorLoading = false;
		
		// Spaces in the name become %20 so the URL stays valid.
		track = new WWW(trackPath + trackName.Replace(" ", "%20") + ".trk");

		yield return track;
		
		// A page with a head tag means the server returned HTML instead of track data.
		if(!string.IsNullOrEmpty	(track.error) || track.text.Contains("<head>") || track.text.Contains("<HEAD>"))
		{	
			
			Debug.Log ("Error Loading the Track Online");
			
			errorLoading = true;
			
		}
		
		
		
		else
		{
			
			trackData = track.bytes;
			
			isTrackLoaded = true;
			
		}
	}



	IEnumerator GetPS3TracksOnline()
	{
		// Polls once a second until the main list is published.
		while(!isListLoaded)
			yield  return new WaitForSeconds(1f);

		isListLoadedPS3 = false;
		
		errorLoadingPS3 = false;
		
		var trackListPS3 = TrackRepository.Instance.GetPS3TrackList();

		var tr = new Track();
		
		var page = new WWW(serverURLPS3);

		yield return page;
		
		if(!string.IsNullOrEmpty(page.error) || page.text.Contains("</")) 
		{
			if (trackListPS3 == null)
				trackListPS3 = new string[0];
			
			isOfflinePS3 = true;
			
		}
		
		
		else
		{	

			
			
			trackPathPS3 = page.text;
			
			
			
			page = new WWW	(trackPathPS3 + "tracks.txt");
			
			yield return page;

			if(!string.IsNullOrEmpty(page.error) || page.text.Contains("</")) 
			{
				if (trackListPS3 == null)
					trackListPS3 = new string[0];
				
				isOfflinePS3 = true;
				
				
			}

			else
			{

				
				isListLoadedPS3 = false;	
				
				trackListPS3 = Regex.Split (page.text,"\n");	

				File.Delete (tr.GetPS3DirectoryPath() + "/tracks.txt");	
				File.WriteAllText(tr.GetPS3DirectoryPath() + "/tracks.txt", page.text);	

			}	
			
			
			
		}	
		
			
		
		TrackRepository.Instance.ProcessTrackListPs3(trackListPS3);
		
		while (!TrackRepository.Instance.IsTaskPs3Complete) yield return null;
		
		GUISettingss.ps3TrackList = TrackRepository.Instance.TrackListPs3;
		trackListPS3	= null;
		isListLoadedPS3 = true;		


	}

	public IEnumerator DownloadPS3Track (string trackName)
	{
		if (isOfflinePS3)	
		{
			
			errorLoadingPS3 = true;
			
			yield break;
			
		}
		
		// Shares isTrackLoaded, track and trackData with DownloadTrack, so only one download
		// should run at a time.
		isTrackLoaded = false;
		
		errorLoadingPS3 = false;
		
		track = new WWW(trackPathPS3 + trackName.Replace(" ", "%20") + ".trk");

		yield return track;
		
		if(!string.IsNullOrEmpty	(track.error) || track.text.Contains("<head>") || track.text.Contains("<HEAD>"))
		{	
			
			Debug.Log ("Error Loading the Track Online");
			
			errorLoadingPS3 = true;
			
		}
		
		
		
		else
		{
			
			trackData = track.bytes;
			
			isTrackLoaded = true;
			
		}



	}
	
	
}
