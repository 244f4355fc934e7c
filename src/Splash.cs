/*
 * Copies the bundled track assets to disk once per run and then fills GUISettingss with the track
 * name lists. Start creates the offline, optional PS3 and track directories, and clears the track
 * directory when it holds fewer .trk files than there are assets. It then writes each missing
 * asset and starts GetTrackLists. GetTrackLists waits for TrackDownloader to report the lists
 * loaded, builds the display arrays, restores the selected index and finally sets the static
 * copyDone flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[System.Serializable]
public class Splash : MonoBehaviour
{
    public virtual IEnumerator Start()
    {
        // copyDone is static and is set only at the end of GetTrackLists, so once the lists have
        // loaded, any later Start returns at once.
        if (Splash.copyDone)
        {
            yield break;
        }
        else
        {
            var track = new Track();
            if (!System.IO.Directory.Exists(track.GetOfflineDirectoryPath()))
                System.IO.Directory.CreateDirectory(track.GetOfflineDirectoryPath());

            yield return new WaitForSeconds(2f);

            // The PS3 directory is created only when GUISettingss.ps3 is set.
            if (GUISettingss.ps3 && (!System.IO.Directory.Exists(track.GetPS3DirectoryPath())))
                System.IO.Directory.CreateDirectory(track.GetPS3DirectoryPath());

            if (!System.IO.Directory.Exists(track.GetDirectoryPath()))
            {
                System.IO.Directory.CreateDirectory(track.GetDirectoryPath());
            }
            else
            {
                var trackFiles = System.IO.Directory.GetFiles(track.GetDirectoryPath(), "*.trk");

                // For example, with 5 assets and 3 .trk files, the directory is deleted
                // recursively and recreated empty, so all 5 are written below. With 5 or more
                // files nothing is deleted, and only names missing on disk are written.
                if (trackFiles.Length < tracks.Length)
                {
                    System.IO.Directory.Delete(track.GetDirectoryPath(), true);
                    System.IO.Directory.CreateDirectory(track.GetDirectoryPath());
                }
            }

            {
            	for( var i = 0; i < tracks.Length; i++ )
            	{
                    // Existing files are never overwritten. The file name is the asset name plus
                    // .trk.
                    if(!System.IO.File.Exists(track.GetDirectoryPath() + "/" + tracks[i].name + ".trk"))
                    {
                        System.IO.File.WriteAllBytes(track.GetDirectoryPath() + "/" + tracks[i].name + ".trk", tracks[i].bytes);
                        // The one-second pause follows each write only, so when all files already
                        // exist the loop ends without waiting.
                        yield return new WaitForSeconds(1f);
                    }
                }
            }

            // Start does not wait for this coroutine, so copyDone is still false when Start ends.
            StartCoroutine(GetTrackLists());
        }
    }

    [System.NonSerialized]
    public static  bool copyDone;

    public virtual IEnumerator GetTrackLists()
    {
        // Polls with no time limit, so if the list never loads copyDone is never set.
        while (!TrackDownloader.GetInstance().isListLoaded)
        {
            yield return new WaitForSeconds(0.5f);
        }

        GUISettingss.onlineTrackList = TrackRepository.Instance.TrackList;

        if (GUISettingss.ps3)
        {
            while (!TrackDownloader.GetInstance().isListLoadedPS3)
            {
                yield return new WaitForSeconds(0.5f);
            }

            GUISettingss.ps3TrackList = TrackRepository.Instance.TrackListPs3;

        }


        var customTracks = TrackRepository.Instance.GetCustomTrackList();
        GUISettingss.customTrackList = new System.String[customTracks.Length];
        // тут переделываем для массива из строк чтоб удобнее было читать
        for (var i = 0; (i < customTracks.Length); i++)
            GUISettingss.customTrackList[i] = customTracks[i].Replace("_", " ");

        var originalTracks = TrackRepository.Instance.GetTrackList();
        GUISettingss.trackList = new System.String[originalTracks.Length];
        // тут переделываем для массива из строк чтоб удобнее было читать
        for (var i = 0; (i < originalTracks.Length); i++)
            GUISettingss.trackList[i] = originalTracks[i].Replace("_", " ");
        // The kept track's place in its list, as GUISettingss.GetIndexFromName finds it (no match keeps 0).
        var keptList = GUISettingss.trackType == 0 ? GUISettingss.trackList : GUISettingss.trackType == 1 ? GUISettingss.onlineTrackList : GUISettingss.trackType == 3 ? GUISettingss.ps3TrackList : GUISettingss.customTrackList;
        // Any trackType other than 0, 1 or 3 selects the custom list.
        GUISettingss.listIndex = Math.Max(0, System.Array.IndexOf(keptList, GUISettingss.trackName));
        // Set last, after every list and the index have been assigned.
        copyDone = true;
    }

    /// <summary>
    /// Each asset supplies a file name and its raw bytes.
    /// </summary>
    public TextAsset[] tracks;
    public virtual void Main()
    {
    }
}
