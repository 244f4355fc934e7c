using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

public class VideoTests
{
	// every chunk of a RIFF file: id ("LIST"/"RIFF" + list type), where its data starts, its size
	static void Walk(BinaryReader r, long end, List<(string id, long at, int size)> chunks)
	{
		while (r.BaseStream.Position < end)
		{
			string id = new string(r.ReadChars(4));
			int size = r.ReadInt32();
			long at = r.BaseStream.Position;
			if (id == "RIFF" || id == "LIST") { chunks.Add((id + new string(r.ReadChars(4)), at, size)); Walk(r, at + size, chunks); }
			else { chunks.Add((id, at, size)); r.BaseStream.Position = at + size + (size & 1); }
		}
	}

	[Fact]
	public void CapturedFramesAndSilenceMakeAnAvi()
	{
		string path = Path.Combine(TestHome.Fresh(), "replay.avi");
		quabeTixCapture.PrepareAudio(44100);
		quabeTixCapture.PrepareCapture(path);
		for (int n = 0; n < 5; n++)
		{
			IEnumerator frame = quabeTixCapture.AddFrame();
			while (frame.MoveNext()) { }
		}
		IEnumerator late = quabeTixCapture.AddFrame(); // started in the frame the capture stops
		late.MoveNext();
		quabeTixCapture.SaveVideo();
		Assert.False(late.MoveNext());

		List<(string id, long at, int size)> c = new List<(string id, long at, int size)>();
		using (BinaryReader r = new BinaryReader(File.OpenRead(path)))
		{
			Walk(r, r.BaseStream.Length, c);
			Assert.Equal(("RIFFAVI ", 8L, (int)r.BaseStream.Length - 8), c[0]);
			Assert.Equal(new[] { "LISThdrl", "avih", "LISTstrl", "strh", "strf", "LISTstrl", "strh", "strf", "LISTmovi" }, c.Skip(1).Take(9).Select(k => k.id));
			int Int(long at) { r.BaseStream.Position = at; return r.ReadInt32(); }
			Assert.Equal(5, Int(c[2].at + 16)); // avih.dwTotalFrames
			Assert.Equal(5, Int(c[4].at + 32)); // video strh.dwLength
			Assert.Equal(5 * 7938, Int(c[7].at + 32)); // audio strh.dwLength: 0.18 s of 44100 Hz samples a frame
			Assert.Equal(Enumerable.Repeat(320 * 200 * 3, 5), c.Where(k => k.id == "00db").Select(k => k.size));
			Assert.Equal(Enumerable.Repeat(7938 * 2, 5), c.Where(k => k.id == "01wb").Select(k => k.size));
			(string id, long at, int size) idx = c.Last();
			Assert.Equal("idx1", idx.id);
			List<(string id, long at, int size)> entries = new List<(string id, long at, int size)>();
			for (r.BaseStream.Position = idx.at; r.BaseStream.Position < idx.at + idx.size; )
			{
				string id = new string(r.ReadChars(4));
				r.ReadInt32(); // flags
				entries.Add((id, c[9].at + r.ReadInt32() + 8, r.ReadInt32())); // offsets are from the 'movi' id
			}
			Assert.Equal(c.Skip(10).Take(10), entries); // the ten chunks of 'movi', in order
		}
	}
}
