/*
 * Stores a track (a line of 3D points, a terrain index, placed obstacles, a best time, a preview
 * image and an author) and converts it to and from one binary layout. Every constructor builds
 * four per-user folders, one per track type. The Save and Load wrappers point the shared path
 * field at one of them before calling SaveTrackData or LoadTrackData, so a bare call to either
 * uses whatever folder was last chosen. Files are named after trackName and store the name again,
 * which loading compares. PrepareTrackStream writes the same layout without the image block,
 * LoadTrackStream reads that shorter form, and the SHA-1 of it becomes HashCode after a file or
 * online load.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;

public class Track {
	/// <summary>
	/// Values for trackType; LoadTrackInt maps ORIGINAL, ONLINE and PS3 to their own folders and
	/// sends any other value, CUSTOM included, to the custom folder.
	/// </summary>
	public const int ORIGINAL_TYPE = 0; 
	public const int ONLINE_TYPE = 1;
	public const int CUSTOM_TYPE = 2;
	public const int PS3_TYPE = 3;
	
	/// <summary>
	/// Absolute folders under the user's Personal folder, one per track type; each constructor
	/// builds the same four strings.
	/// </summary>
	private string trackDirectory;
	private string onlineTrackDirectory;
	private string customTrackDirectory;
	private string ps3TrackDirectory;
	
	/// <summary>
	/// Folder the next SaveTrackData or LoadTrackData works in; set by the Save, Load and Exists
	/// wrappers, and by every constructor to the original-tracks folder.
	/// </summary>
	private string path;
	private string trackFile;
	private string hashCode;
	
	/// <summary>
	/// Serialized track passed to the byte-array constructors; only LoadOnlineTrack reads it.
	/// </summary>
	private byte[] trackData;
	private int imgArraysize;
	
	public string trackName;
	/// <summary>
	/// Name read from the first string of loaded data; file and online loads fail unless it equals
	/// trackName.
	/// </summary>
	public string verificationName;
	public string author;
	
	public Vector3[] trackLine;
	public int terrainIndex;
	public List<TrackObstacle> obstacles;
	public int trackType;
	public byte[] imageData;
	public float bestTime;
	
	private BinaryReader binReader;
	private BinaryWriter binWriter;
	
	/// <summary>
	/// Points path at the original-tracks folder but marks the track as custom, so LoadTrackInt
	/// would load it from the custom folder.
	/// </summary>
	public Track() {
		customTrackDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/Library/Application Support/quabeTix Games/Motorbike/Custom Tracks";
		onlineTrackDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/Library/Application Support/quabeTix Games/Motorbike/Online Tracks";
		trackDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/Library/Application Support/quabeTix Games/Motorbike/Original Tracks";
		ps3TrackDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/Library/Application Support/quabeTix Games/Motorbike/PS3 Tracks";

		obstacles = new List<TrackObstacle>();
		path = trackDirectory;
		trackType = CUSTOM_TYPE;
	}
	
	public Track(string trackName, int trackType) {
		customTrackDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/Library/Application Support/quabeTix Games/Motorbike/Custom Tracks";
		onlineTrackDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/Library/Application Support/quabeTix Games/Motorbike/Online Tracks";
		trackDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/Library/Application Support/quabeTix Games/Motorbike/Original Tracks";
		ps3TrackDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/Library/Application Support/quabeTix Games/Motorbike/PS3 Tracks";
		
		this.trackName = trackName;
		
		obstacles = new List<TrackObstacle>();
		path = trackDirectory;
		this.trackType = trackType;
	}
	
	/// <summary>
	/// Keeps in-memory bytes for LoadOnlineTrack and sets the type to ONLINE; LoadTrackInt would
	/// still read the file in the online folder rather than these bytes.
	/// </summary>
	public Track(string trackName, byte[] trackData) {
		customTrackDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/Library/Application Support/quabeTix Games/Motorbike/Custom Tracks";
		onlineTrackDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/Library/Application Support/quabeTix Games/Motorbike/Online Tracks";
		trackDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/Library/Application Support/quabeTix Games/Motorbike/Original Tracks";
		ps3TrackDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/Library/Application Support/quabeTix Games/Motorbike/PS3 Tracks";
		
		this.trackName = trackName;
		this.trackData = trackData;
		
		obstacles = new List<TrackObstacle>();
		path = trackDirectory;
		trackType = ONLINE_TYPE;
	}
	
	/// <summary>
	/// Same as the previous constructor but typed PS3; the isPS3 value only selects this overload
	/// and is not read.
	/// </summary>
	public Track(string trackName, byte[] trackData, bool isPS3) {
		customTrackDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/Library/Application Support/quabeTix Games/Motorbike/Custom Tracks";
		onlineTrackDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/Library/Application Support/quabeTix Games/Motorbike/Online Tracks";
		trackDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/Library/Application Support/quabeTix Games/Motorbike/Original Tracks";
		ps3TrackDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/Library/Application Support/quabeTix Games/Motorbike/PS3 Tracks";
		
		this.trackName = trackName;
		this.trackData = trackData;
		
		obstacles = new List<TrackObstacle>();
		path = trackDirectory;
		trackType = PS3_TYPE;
	}
	
	/// <summary>
	/// Null until LoadTrackData or LoadOnlineTrack gets far enough to compute it.
	/// </summary>
	public string HashCode {
		get { return hashCode; }
	}
	
	/// <summary>
	/// Returns directory/trackName.trk, or null when the resolved path lies outside the resolved
	/// directory; for example a trackName of "../x" resolves into the parent folder, fails the
	/// prefix test and gives null, which callers treat as an invalid or missing track.
	/// </summary>
	private string GetTrackFilePath(string directory) {
		string candidate = directory + "/" + trackName + ".trk";
		// Trailing separators are trimmed and exactly one is added, so a sibling such as "Custom
		// Tracks2" cannot pass the prefix test against "Custom Tracks".
		string baseDir = Path.GetFullPath(directory).TrimEnd('/', '\\') + Path.DirectorySeparatorChar;
		string fullPath = Path.GetFullPath(candidate);
		if (!fullPath.StartsWith(baseDir, StringComparison.Ordinal)) {
			return null;
		}
		return candidate;
	}
	
	/// <summary>
	/// Appends one TrackObstacle per scene object without clearing earlier ones; dynamics must be
	/// parallel to the whole obstacles array, skipped objects included.
	/// </summary>
	public void SetObstacles(GameObject[] obstacles, bool[] dynamics) {
		TrackObstacle trackObstacle = null;
		int dynIndex = 0;
		
		foreach (GameObject obstacle in obstacles) {
			
			// Skipped objects still advance dynIndex: for names A, B_Out, C and flags d0, d1, d2,
			// A gets d0 and C gets d2.
			if (obstacle.name.Contains("_Out")) {
				dynIndex++;
				continue;
			}
		
			// The current terrainIndex is passed in, so set it before calling.
			trackObstacle = new TrackObstacle(obstacle.name, terrainIndex);
			
			trackObstacle.position[0] = obstacle.transform.position.x;
			trackObstacle.position[1] = obstacle.transform.position.y;
			trackObstacle.position[2] = obstacle.transform.position.z;
			
			trackObstacle.rotation[0] = obstacle.transform.eulerAngles.x;
			trackObstacle.rotation[1] = obstacle.transform.eulerAngles.y;
			trackObstacle.rotation[2] = obstacle.transform.eulerAngles.z;
			
			trackObstacle.isDynamic = dynamics[dynIndex++];
			// Only the x component of localScale is stored, so non-uniform scale is lost.
			trackObstacle.scale = obstacle.transform.localScale.x;
			
			this.obstacles.Add(trackObstacle);
		}
	}

	public void SaveTrack() {
		path = trackDirectory;
		SaveTrackData();
	}
	
	public void SaveOnlineTrack() {
		path = onlineTrackDirectory;
		SaveTrackData();
	}
	
	public void SaveCustomTrack() {
		path = customTrackDirectory;
		SaveTrackData();
	}
	
	public void SavePS3Track() {
		path = ps3TrackDirectory;
		SaveTrackData();
	}
	
	/// <summary>
	/// Layout: name string, terrain int, point count and three floats per point, obstacle count and
	/// per obstacle name, trackID int, six floats, bool and scale, then bestTime, image length and
	/// bytes, and the author string; LoadTrackData reads exactly this order.
	/// </summary>
	public void SaveTrackData() {
		if (!Directory.Exists(path)) {
			Directory.CreateDirectory(path);
		}
	
		// Throws before any file is opened when the name resolves outside the folder.
		trackFile = GetTrackFilePath(path);
		if (trackFile == null) {
			throw new IOException("Invalid track name");
		}
		
		// FileMode.Create replaces any existing file with the same name.
		FileStream f = File.Open(trackFile, FileMode.Create);
		binWriter = new BinaryWriter(f);
		
		binWriter.Write(trackName);
		binWriter.Write(terrainIndex);
		
		binWriter.Write(trackLine.Length);
		for (int i = 0; i < trackLine.Length; i++) {
			binWriter.Write(trackLine[i].x);
			binWriter.Write(trackLine[i].y);
			binWriter.Write(trackLine[i].z);
		}
		
		binWriter.Write(obstacles.Count);
		foreach (TrackObstacle trackObstacle in obstacles) {
			binWriter.Write(trackObstacle.name);
			binWriter.Write(trackObstacle.trackID);
			binWriter.Write(trackObstacle.position[0]);	// x
			binWriter.Write(trackObstacle.position[1]); // y
			binWriter.Write(trackObstacle.position[2]); // z
			binWriter.Write(trackObstacle.rotation[0]); // x
			binWriter.Write(trackObstacle.rotation[1]); // y
			binWriter.Write(trackObstacle.rotation[2]); // z
			binWriter.Write(trackObstacle.isDynamic);
			binWriter.Write(trackObstacle.scale);
		}
		
		binWriter.Write(bestTime);
		// trackLine, imageData and author must be set before saving; the image length is written
		// first so the reader knows how many bytes to take.
		imgArraysize = imageData.Length;
		binWriter.Write(imgArraysize);
		binWriter.Write(imageData);
		binWriter.Write(author);
		
		binWriter.Close();
	}
	
	/// <summary>
	/// Writes the file layout without the image length and bytes, so the result is what
	/// LoadTrackStream expects and what the SHA-1 hash is computed over.
	/// </summary>
	public byte[] PrepareTrackStream() {
		MemoryStream m = new MemoryStream();
		
		binWriter = new BinaryWriter(m);
		
		binWriter.Write(trackName);
		binWriter.Write(terrainIndex);
		
		binWriter.Write(trackLine.Length);
		for (int i = 0; i < trackLine.Length; i++) {
			binWriter.Write(trackLine[i].x);
			binWriter.Write(trackLine[i].y);
			binWriter.Write(trackLine[i].z);
		}
		
		binWriter.Write(obstacles.Count);
		foreach (TrackObstacle trackObstacle in obstacles) {
			binWriter.Write(trackObstacle.name);
			binWriter.Write(trackObstacle.trackID);
			binWriter.Write(trackObstacle.position[0]);	// x
			binWriter.Write(trackObstacle.position[1]); // y
			binWriter.Write(trackObstacle.position[2]); // z
			binWriter.Write(trackObstacle.rotation[0]); // x
			binWriter.Write(trackObstacle.rotation[1]); // y
			binWriter.Write(trackObstacle.rotation[2]); // z
			binWriter.Write(trackObstacle.isDynamic);
			binWriter.Write(trackObstacle.scale);
		}
		
		binWriter.Write(bestTime);
		binWriter.Write(author);
				
		// Taken before Close, because closing the writer also closes the MemoryStream.
		byte[] trackData = m.ToArray();
		
		binWriter.Close();
		
		if (m.CanWrite) {
			m.Close();
		}
		
		return trackData;
	}
	
	/// <summary>
	/// Picks the load wrapper from trackType; each wrapper sets path itself.
	/// </summary>
	public bool LoadTrackInt() {
		if (trackType == ORIGINAL_TYPE) {
			return LoadTrack();
		} else if (trackType == ONLINE_TYPE) {
			return LoadOfflineTrack();
		} else if (trackType == PS3_TYPE) {
			return LoadPS3Track();
		}else {
			return LoadCustomTrack();
		}
	}
	
	public bool LoadTrack() {
		path = trackDirectory;
		return LoadTrackData();
	}
	/// <summary>
	/// Checks that the file exists (which also sets path) before loading; LoadTrack and
	/// LoadCustomTrack skip this step because LoadTrackData makes the same check.
	/// </summary>
	public bool LoadOfflineTrack() {
		path = onlineTrackDirectory;
		
		if (!OnlineTrackExists()) {
			return false;
		}
		
		return LoadTrackData();
	}
	public bool LoadPS3Track() {
		path = ps3TrackDirectory;
		
		if (!PS3TrackExists()) {
			return false;
		}
		
		return LoadTrackData();
	}
	public bool LoadCustomTrack() {
		path = customTrackDirectory;
		return LoadTrackData();
	}
	
	/// <summary>
	/// Returns false for a missing or out-of-folder file and for any read error, which is logged;
	/// errors from opening the file happen outside the try and reach the caller.
	/// </summary>
	public bool LoadTrackData() {
		trackFile = GetTrackFilePath(path);
		
		bool res = false;
		
		if (trackFile != null && File.Exists(trackFile)) {
			binReader = new BinaryReader(File.Open(trackFile, FileMode.Open));
			
			try {
				verificationName = binReader.ReadString();
				
				// A file renamed on disk still holds its old name, so loading it fails here and
				// returns false.
				if (!verificationName.Equals(trackName)) {
					throw new Exception("FileNameHasChanged");
				}
				
				// Fields are overwritten as they are read, so after a failure further on they keep
				// the new values even though false is returned.
				terrainIndex = binReader.ReadInt32();
				
				int trLineSize = binReader.ReadInt32();
				trackLine = new Vector3[trLineSize];
				
				for (int i = 0; i < trLineSize; i++) {
					trackLine[i] = new Vector3(
						binReader.ReadSingle(),
						binReader.ReadSingle(), 
						binReader.ReadSingle()
					);
				}
				
				// Cleared only after the points are read, so a name mismatch leaves the old
				// obstacles untouched.
				obstacles.Clear();
				
				int nObj = binReader.ReadInt32();
				for (int i = 0; i < nObj; i++) {
					TrackObstacle obstacle = new TrackObstacle();
					
					obstacle.name = binReader.ReadString();
					obstacle.trackID = binReader.ReadInt32();
					obstacle.position[0] = binReader.ReadSingle();
					obstacle.position[1] = binReader.ReadSingle();
					obstacle.position[2] = binReader.ReadSingle();
					obstacle.rotation[0] = binReader.ReadSingle();
					obstacle.rotation[1] = binReader.ReadSingle();
					obstacle.rotation[2] = binReader.ReadSingle();
					obstacle.isDynamic = binReader.ReadBoolean();
					obstacle.scale = binReader.ReadSingle();
						
					obstacles.Add(obstacle);
				}
				
				bestTime = binReader.ReadSingle();
				
				imgArraysize = binReader.ReadInt32();
				// ReadBytes returns a shorter array instead of throwing if the data ends early;
				// the author read that follows then fails.
				imageData = binReader.ReadBytes(imgArraysize);
				
				author = binReader.ReadString();
				
				// Hash of the re-serialized track without the image, as uppercase hex with the
				// dashes removed: bytes 0A FF become "0A-FF" and then "0AFF". Two tracks that
				// differ only in their image get the same hash.
				hashCode = BitConverter.ToString(new SHA1CryptoServiceProvider().ComputeHash(PrepareTrackStream())).Replace("-", String.Empty);
				
				//loading successfully completed
				res = true;
			} catch (EndOfStreamException e) {
				Debug.Log(e.Message);
			} catch (Exception e) {
				Debug.Log(e.Message);
			} finally {
				binReader.Close();
			}
		}
		
		return res;
	}
	
	/// <summary>
	/// Reads the shorter PrepareTrackStream layout: no name check, no image block and no hash. The
	/// stored name only goes to verificationName.
	/// </summary>
	public bool LoadTrackStream(byte[] byteStream) {
		MemoryStream memStream = new MemoryStream(byteStream);
		binReader = new BinaryReader(memStream);
		
		bool res = false;
		
		try {
			verificationName = binReader.ReadString();
			
			terrainIndex = binReader.ReadInt32();
			
			int trLineSize = binReader.ReadInt32();
			trackLine = new Vector3[trLineSize];
			
			for (int i = 0; i < trLineSize; i++) {
				trackLine[i] = new Vector3(
					binReader.ReadSingle(),
					binReader.ReadSingle(), 
					binReader.ReadSingle()
				);
			}
			
			obstacles.Clear();
			
			int nObj = binReader.ReadInt32();
			for (int i = 0; i < nObj; i++) {
				TrackObstacle obstacle = new TrackObstacle();
				
				obstacle.name = binReader.ReadString();
				obstacle.trackID = binReader.ReadInt32();
				obstacle.position[0] = binReader.ReadSingle();
				obstacle.position[1] = binReader.ReadSingle();
				obstacle.position[2] = binReader.ReadSingle();
				obstacle.rotation[0] = binReader.ReadSingle();
				obstacle.rotation[1] = binReader.ReadSingle();
				obstacle.rotation[2] = binReader.ReadSingle();
				obstacle.isDynamic = binReader.ReadBoolean();
				obstacle.scale = binReader.ReadSingle();
					
				obstacles.Add(obstacle);
			}
			
			bestTime = binReader.ReadSingle();
			
			author = binReader.ReadString();
			
			res = true;
		} catch (EndOfStreamException e) {
			Debug.Log(e.Message);
		} catch (Exception e) {
			Debug.Log(e.Message);
		} finally {
			binReader.Close();
			
			if (memStream.CanRead) {
				memStream.Close();
			}
		}
		
		return res;
	}
	
	/// <summary>
	/// Reads the full file layout from trackData instead of from disk, with the same name check and
	/// hash as LoadTrackData; a null trackData throws before the try.
	/// </summary>
	public bool LoadOnlineTrack() {
		bool res = false;
		
		MemoryStream memStream = new MemoryStream(trackData);
		binReader = new BinaryReader(memStream);
		
		try {
			verificationName = binReader.ReadString();
			
			if (!verificationName.Equals(trackName)) {
				throw new Exception("FileNameHasChanged");
			}
			
			terrainIndex = binReader.ReadInt32();
			
			int trLineSize = binReader.ReadInt32();
			trackLine = new Vector3[trLineSize];
			
			for (int i = 0; i < trLineSize; i++) {
				trackLine[i] = new Vector3(
					binReader.ReadSingle(),
					binReader.ReadSingle(), 
					binReader.ReadSingle()
				);
			}
			
			obstacles.Clear();
			
			int nObj = binReader.ReadInt32();
			for (int i = 0; i < nObj; i++) {
				TrackObstacle obstacle = new TrackObstacle();
				
				obstacle.name = binReader.ReadString();
				obstacle.trackID = binReader.ReadInt32();
				obstacle.position[0] = binReader.ReadSingle();
				obstacle.position[1] = binReader.ReadSingle();
				obstacle.position[2] = binReader.ReadSingle();
				obstacle.rotation[0] = binReader.ReadSingle();
				obstacle.rotation[1] = binReader.ReadSingle();
				obstacle.rotation[2] = binReader.ReadSingle();
				obstacle.isDynamic = binReader.ReadBoolean();
				obstacle.scale = binReader.ReadSingle();
					
				obstacles.Add(obstacle);
			}
	
			
			bestTime = binReader.ReadSingle();
			
			imgArraysize = binReader.ReadInt32();
			imageData = binReader.ReadBytes(imgArraysize);
			
			author = binReader.ReadString();
			hashCode = BitConverter.ToString(new SHA1CryptoServiceProvider().ComputeHash(PrepareTrackStream())).Replace("-", String.Empty);
			
			//loading successfully completed
			res = true;
		} catch (EndOfStreamException e) {
			Debug.Log(e.Message);
		} catch (Exception e) {
			Debug.Log(e.Message);
		} finally {
			binReader.Close();
		}
		
		return res;
	}
	
	/// <summary>
	/// Also sets path, which is why LoadOfflineTrack and LoadPS3Track can call LoadTrackData
	/// directly after their check.
	/// </summary>
	public bool TrackExists() {
		path = trackDirectory;
		string trackFile = GetTrackFilePath(path);
		return trackFile != null && File.Exists(trackFile);
	}
	
	public bool OnlineTrackExists() {
		path = onlineTrackDirectory;
		string trackFile = GetTrackFilePath(path);
		return trackFile != null && File.Exists(trackFile);
	}
	
	public bool PS3TrackExists() {
		path = ps3TrackDirectory;
		string trackFile = GetTrackFilePath(path);
		return trackFile != null && File.Exists(trackFile);
	}
	
	/// <summary>
	/// Gives a new array, so adding or removing entries in it doesn't change the list, but the
	/// obstacle objects are shared.
	/// </summary>
	public TrackObstacle[] GetObstaclesArray() {
		return(obstacles.ToArray());
	}
		
	public string GetDirectoryPath() {
		return trackDirectory;
	}
	
	public string GetOfflineDirectoryPath() {
		return onlineTrackDirectory;
	}
	
	public string GetCustomDirectoryPath() {
		return customTrackDirectory;
	}
	
	public string GetPS3DirectoryPath() {
		return ps3TrackDirectory;
	}
}
