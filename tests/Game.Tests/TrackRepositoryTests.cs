/*
 * Checks that the repository lists saved custom tracks by name. It also checks that raw track-list
 * lines become display names, processed in the background: the part before ".trk" with underscores
 * turned into spaces and edges trimmed, empty lines kept, and the raw lines preserved.
 */
using System.Threading;
using UnityEngine;
using Xunit;

public class TrackRepositoryTests
{
	static TrackRepository NewRepository()
	{
		// Resetting clears the scene first, so only the new repository exists.
		UnityPlayer.Reset();
		return new GameObject("TrackRepository").AddComponent<TrackRepository>();
	}

	[Fact]
	public void CustomFolderListedByName()
	{
		TestHome.Fresh();
		TrackRepository repo = NewRepository();
		Track t = new Track("Hill_Climb", Track.CUSTOM_TYPE) { trackLine = new Vector3[0], imageData = new byte[0], author = "A" };
		t.SaveCustomTrack();

		Assert.Equal(new[] { "Hill_Climb" }, repo.GetCustomTrackList());
	}

	[Fact]
	public void TrackListLinesBecomeDisplayNames()
	{
		TrackRepository repo = NewRepository();
		repo.ProcessTrackList(new[] { "Name_One.trk|Author", " Two_Words.trk|Other", "" });
		// Processing runs in the background. SpinUntil waits up to 5000 ms and does not fail on a
		// timeout; the assertions below do.
		SpinWait.SpinUntil(() => repo.IsTaskComplete, 5000);

		Assert.Equal(new[] { "Name One", "Two Words", "" }, repo.TrackList);
		// LongTrackList keeps each raw line unchanged.
		Assert.Equal("Name_One.trk|Author", repo.LongTrackList[0]);
	}
}
