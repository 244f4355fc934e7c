/*
 * Builds track-name lists for display, either from per-user folders or from index files, and turns
 * raw list entries into display names. The single instance sets itself as the static Instance in
 * Awake and keeps a Track only to read folder paths. ProcessTrackList and ProcessTrackListPs3
 * store a list and rewrite it in place, synchronously on PS3 and on a worker thread elsewhere.
 * Callers poll IsTaskComplete or IsTaskPs3Complete, then read TrackList and LongTrackList or their
 * Ps3 versions.
 */
using System;
using UnityEngine;
using System.IO;
using System.Threading;

public class TrackRepository : MonoBehaviour {

    Track track;

    Thread myThread;
    Thread myThreadPs3;
    /// <summary>
    /// Set to false when processing starts and to true when the processor finishes; the processors
    /// and readers share these fields without locking.
    /// </summary>
    bool taskComplete;
    bool taskPs3Complete;
    bool isPS3;

    public bool IsTaskComplete
    {
        get { return taskComplete; }
    }

    public bool IsTaskPs3Complete
    {
    	get { return taskPs3Complete; }
    }

    /// <summary>
    /// After processing, trackList holds display names and longTrackList holds the original entries
    /// at the same indexes, with null where an entry was skipped.
    /// </summary>
    string[] trackList, trackListPs3, longTrackList, longTrackListPs3;

    public string[] TrackList
    {
        get { return trackList; }
    }

    public string[] TrackListPs3
    {
        get { return trackListPs3; }
    }

    public string[] LongTrackList
    {
        get { return longTrackList; }
    }

    public string[] LongTrackListPs3
    {
    	get { return longTrackListPs3; }
    }
    
    public static byte[] trophyCommSig = new byte[160];
    
    private static TrackRepository myInstance;

    public static TrackRepository Instance
    {
        get { return myInstance; }
    }

	void Awake() {
		myInstance = this;

        // On PS3, processing runs synchronously and the folder scans are skipped.
        isPS3 = Application.platform == RuntimePlatform.PS3;

		track = new Track();
	}

    /// <summary>
    /// Returns bare names sorted by ordinal order: "/…/Original Tracks/My Track.trk" becomes "My
    /// Track". The folder is created if it is missing.
    /// </summary>
    public string[] GetTrackList() {
        string[] resultArrStr = null;

        if (isPS3) {
        } else {	
        	if (!Directory.Exists(track.GetDirectoryPath())) {
				Directory.CreateDirectory(track.GetDirectoryPath());
			}

            resultArrStr = Directory.GetFiles(track.GetDirectoryPath(), "*.trk");
            // The file system may list them in any order; the list is shown and locked by name order.
            System.Array.Sort(resultArrStr, System.StringComparer.Ordinal);
        }
		
        for (int i = 0; i < resultArrStr.Length; i++) {
            resultArrStr[i] = resultArrStr[i].Replace("\\", "/");
            resultArrStr[i] = resultArrStr[i].Substring(resultArrStr[i].LastIndexOf("/") + 1);
            // Cuts at the first ".trk", so "a.trk.trk" becomes "a".
            resultArrStr[i] = resultArrStr[i].Remove(resultArrStr[i].IndexOf(".trk"));

            // Renames files with spaces to use underscores on disk, but the returned entry keeps
            // its spaces.
            if (!isPS3 && resultArrStr[i].IndexOf(" ") != -1) {
                File.Move(track.GetDirectoryPath() + "/" + resultArrStr[i] + ".trk", track.GetDirectoryPath() + "/" + resultArrStr[i].Replace(" ", "_") + ".trk");
            }
        }

        return resultArrStr;
    }
    
    /// <summary>
    /// Returns the raw lines of tracks.txt when that file exists, otherwise full .trk paths,
    /// unsorted and unstripped; ProcessList turns either form into display names.
    /// </summary>
    public string[] GetOnlineTrackList() {
        string[] resultArrStr = null;

        if (isPS3) {
        } else {
	        if (!Directory.Exists(track.GetOfflineDirectoryPath())) {
				Directory.CreateDirectory(track.GetOfflineDirectoryPath());
			}
			
			if (File.Exists(track.GetOfflineDirectoryPath() + "/tracks.txt")) {
				// Splits on '\n' only: a "\r" left at a line end is trimmed later, and a trailing
				// newline gives an empty entry that ProcessList skips because it lacks ".trk".
				resultArrStr = File.ReadAllText(track.GetOfflineDirectoryPath() + "/tracks.txt").Split ('\n');
			} else {
            	resultArrStr = Directory.GetFiles(track.GetOfflineDirectoryPath(), "*.trk");
			}
        }

        return resultArrStr;
    }

    public string[] GetPS3TrackList() {
        string[] resultArrStr = null;
		
        if (isPS3) {
        } else {
	        if (!Directory.Exists(track.GetPS3DirectoryPath())) {
				Directory.CreateDirectory(track.GetPS3DirectoryPath());
			}
			
			if (File.Exists(track.GetPS3DirectoryPath() + "/tracks.txt")) {
				resultArrStr = File.ReadAllText(track.GetPS3DirectoryPath() + "/tracks.txt").Split ('\n');
			} else {
            	resultArrStr = Directory.GetFiles(track.GetPS3DirectoryPath(), "*.trk");
			}
        }

        return resultArrStr;
    }

    /// <summary>
    /// Same steps as GetTrackList, applied to the custom folder.
    /// </summary>
    public string[] GetCustomTrackList() {
        string[] resultArrStr = null;

        if (isPS3) {
        } else {		
	        if (!Directory.Exists(track.GetCustomDirectoryPath())) {
				Directory.CreateDirectory(track.GetCustomDirectoryPath());
			}
			
            resultArrStr = Directory.GetFiles(track.GetCustomDirectoryPath(), "*.trk");
            System.Array.Sort(resultArrStr, System.StringComparer.Ordinal);
        }
		
        for (int i = 0; i < resultArrStr.Length; i++) {		
            resultArrStr[i] = resultArrStr[i].Replace("\\", "/");
            resultArrStr[i] = resultArrStr[i].Substring(resultArrStr[i].LastIndexOf("/") + 1);
            resultArrStr[i] = resultArrStr[i].Remove(resultArrStr[i].IndexOf(".trk"));

            if (!isPS3 && resultArrStr[i].IndexOf(" ") != -1) {
                File.Move(track.GetCustomDirectoryPath() + "/" + resultArrStr[i] + ".trk", track.GetCustomDirectoryPath() + "/" + resultArrStr[i].Replace(" ", "_") + ".trk");
            }
        }

        return resultArrStr;
    }

    /// <summary>
    /// Stores the list and converts it in place; on a worker thread the flag stays false until
    /// ProcessList ends.
    /// </summary>
    public void ProcessTrackList(string[] trackList) {
        taskComplete = false;
        this.trackList = trackList;

        if (isPS3) {
            ProcessList();
        } else {
            if (myThread != null) {
                // Stops an earlier worker that may still be writing the same fields before a new
                // one starts.
                myThread.Abort();
            }

            myThread = new Thread(new ThreadStart(ProcessList));
            myThread.Start();
        }
    }

    public void ProcessTrackListPs3(string[] trackListPs3)
    {
        taskPs3Complete = false;
        this.trackListPs3 = trackListPs3;
		
        if (isPS3) {
        	ProcessListPs3();
        } else {
	        if (myThreadPs3 != null) {
	            myThreadPs3.Abort();
	        }

	        myThreadPs3 = new Thread(new ThreadStart(ProcessListPs3));
	        myThreadPs3.Start();
        }
    }

    /// <summary>
    /// Keeps only entries containing ".trk": "My_Track.trk|x" stays in longTrackList and becomes
    /// "My Track" in trackList, while other entries stay unchanged in trackList.
    /// </summary>
    void ProcessList() {
        longTrackList = new string[trackList.Length];
        for (int i = 0; i < longTrackList.Length; i++) {
			if (trackList[i].IndexOf(".trk") < 0) {
				continue;
			}
			
			longTrackList[i] = trackList[i];

			// Text before the first '|' is the file name; the rest is kept only in longTrackList.
			trackList[i] = longTrackList[i].Split("|"[0])[0];
            trackList[i] = trackList[i].Trim().Substring(0, trackList[i].Trim().IndexOf(".trk"));
            trackList[i] = trackList[i].Replace("_", " ");
        }

        taskComplete = true;
    }
    
    void ProcessListPs3()
    {
        longTrackListPs3 = new string[trackListPs3.Length];
        for(int i = 0; i < longTrackListPs3.Length; i++)
        {
        	if (trackListPs3[i].IndexOf (".trk") < 0) {
        		continue;
        	}
			
			longTrackListPs3[i] = trackListPs3[i];

			trackListPs3[i] = longTrackListPs3[i].Split("|"[0])[0];
            trackListPs3[i] = trackListPs3[i].Trim().Substring(0, trackListPs3[i].Trim().IndexOf(".trk"));
            trackListPs3[i] = trackListPs3[i].Replace("_", " ");
        }

        taskPs3Complete = true;
    }

    /// <summary>
    /// Same conversion as ProcessList, but yields after every 100th entry (i = 99, 199, …) so a
    /// long list is spread over several frames when run as a coroutine.
    /// </summary>
    System.Collections.IEnumerator ProcessListCoroutine() {
        longTrackList = new string[trackList.Length];
        for (int i = 0; i < longTrackList.Length; i++) {
			if (trackList[i].IndexOf(".trk") < 0) {
				continue;
			}
			
			longTrackList[i] = trackList[i];

			trackList[i] = longTrackList[i].Split("|"[0])[0];
            trackList[i] = trackList[i].Trim().Substring(0, trackList[i].Trim().IndexOf(".trk"));
            trackList[i] = trackList[i].Replace("_", " ");
			
			if (i % 100 == 99) {
				yield return null;
			}
        }

        taskComplete = true;
    }

    /// <summary>
    /// PS3 counterpart of the coroutine above, with the same 100-entry pause.
    /// </summary>
    System.Collections.IEnumerator ProcessListPs3Coroutine() {
        longTrackListPs3 = new string[trackListPs3.Length];
        for (int i = 0; i < longTrackListPs3.Length; i++) {
        	if (trackListPs3[i].IndexOf (".trk") < 0) {
        		continue;
        	}
			
			longTrackListPs3[i] = trackListPs3[i];

			trackListPs3[i] = longTrackListPs3[i].Split("|"[0])[0];
            trackListPs3[i] = trackListPs3[i].Trim().Substring(0, trackListPs3[i].Trim().IndexOf(".trk"));
            trackListPs3[i] = trackListPs3[i].Replace("_", " ");
			
			if (i % 100 == 99) {
				yield return null;
			}
        }

        taskPs3Complete = true;
    }}
