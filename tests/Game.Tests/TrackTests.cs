/*
 * Saves a sample custom track and loads it back, checking each field. The tests also check that a
 * file renamed on disk is refused, and that a stream copy carries the verification name but not
 * the image. Finally they check that a name with parent-directory segments can neither be saved
 * nor loaded outside the track folder.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class TrackTests
{
	/// <summary>
	/// A three-point line, one static barrel obstacle, a best time, a four-byte image and an
	/// author, so every saved field has something to compare.
	/// </summary>
	static Track Sample(string name)
	{
		Track t = new Track(name, Track.CUSTOM_TYPE);
		t.terrainIndex = 2;
		t.trackLine = new[] { new Vector3(0, 10, 0), new Vector3(100, 25, 0), new Vector3(200, 5, 0) };
		t.obstacles.Add(new TrackObstacle("Barrel", 2) { position = new float[] { 50, 12, 0 }, rotation = new float[] { 0, 0, 30 }, isDynamic = false, scale = 40 });
		t.bestTime = 61.5f;
		t.imageData = new byte[] { 1, 2, 3, 4 };
		t.author = "Tester";
		return t;
	}

	[Fact]
	public void CustomTrackSavedAndLoadedBack()
	{
		TestHome.Fresh();
		Sample("My_Track").SaveCustomTrack();

		Track loaded = new Track("My_Track", Track.CUSTOM_TYPE);
		Assert.True(loaded.LoadTrackInt());
		Assert.Equal(2, loaded.terrainIndex);
		Assert.Equal(new Vector3(100, 25, 0), loaded.trackLine[1]);
		TrackObstacle o = loaded.obstacles.Single();
		Assert.Equal("Barrel", o.name);
		Assert.Equal(new float[] { 50, 12, 0 }, o.position);
		Assert.False(o.isDynamic);
		Assert.Equal(40, o.scale);
		Assert.Equal(61.5f, loaded.bestTime);
		Assert.Equal(new byte[] { 1, 2, 3, 4 }, loaded.imageData);
		Assert.Equal("Tester", loaded.author);
		// Only the hash's length, 40 characters, is pinned.
		Assert.Equal(40, loaded.HashCode.Length);
	}

	[Fact]
	public void RenamedTrackFileIsRefused()
	{
		TestHome.Fresh();
		Track t = Sample("Original_Name");
		t.SaveCustomTrack();
		string dir = t.GetCustomDirectoryPath();
		File.Move(dir + "/Original_Name.trk", dir + "/Other_Name.trk");

		// The file now carries a name that differs from the one asked for, so loading returns
		// false.
		Assert.False(new Track("Other_Name", Track.CUSTOM_TYPE).LoadCustomTrack());
	}

	[Fact]
	public void TrackStreamCarriesTheTrackWithoutItsImage()
	{
		Track t = Sample("Streamed");
		Track copy = new Track();
		// PrepareTrackStream's output is read straight back by LoadTrackStream.
		Assert.True(copy.LoadTrackStream(t.PrepareTrackStream()));
		Assert.Equal("Streamed", copy.verificationName);
		Assert.Equal(t.trackLine, copy.trackLine);
		Assert.Equal("Barrel", copy.obstacles.Single().name);
		Assert.Equal("Tester", copy.author);
		// The stream carries no image, so imageData stays null.
		Assert.Null(copy.imageData);
	}

	[Fact]
	public void NameLeavingTheTrackFolderIsRefused()
	{
		TestHome.Fresh();
		Track evil = Sample("../../escape");
		Assert.Throws<IOException>(() => evil.SaveCustomTrack());
		Assert.False(new Track("../../escape", Track.CUSTOM_TYPE).LoadCustomTrack());
		// Saving must throw before any file is written, so no escape.trk appears outside the
		// custom folder.
		Assert.False(File.Exists(Path.Combine(Path.GetDirectoryName(evil.GetCustomDirectoryPath()), "..", "escape.trk")));
	}
}
