using UnityEngine;
using System.Collections;
using System.IO;

/// <summary>
/// Records a replay's frames and sound into an AVI file (AVI 1.0, uncompressed): PrepareCapture opens the
/// file, each AddFrame writes the screen scaled to 320x200 as a 24-bit bottom-up DIB ('00db') and its share
/// of 16-bit mono PCM ('01wb') as it comes, and SaveVideo adds the 'idx1' index and writes the counts into
/// the headers.
/// </summary>
public class quabeTixCapture
{
	// recOutput follows Recorder.isRecording: it is true while a run is recorded and never while its replay is
	// captured, so it does not gate the sound; each captured frame gets its share of the game's sound, which
	// is silence here as nothing is played.
	public static bool recOutput;

	const int Width = 320;
	const int Height = 200;
	const int FrameBytes = Width * Height * 3;
	// VideoControl adds a frame on the first fixed step (Unity's 0.02 s, the game never changes it) past
	// 5/30 game seconds, i.e. every 9 steps = 0.18 s: 50/9 frames a second play the replay at game speed.
	const int Rate = 50;
	const int Scale = 9;
	// bytes before the first 'movi' chunk: RIFF header 12, 'hdrl' list 302, 'movi' list header 12
	const int Header = 326;

	static int sampleRate;
	static int frames;
	static BinaryWriter avi;
	static BinaryWriter index;

	public static void PrepareAudio(int sampleRate)
	{
		quabeTixCapture.sampleRate = sampleRate;
	}

	public static void PrepareCapture(string aviPath)
	{
		if (avi != null) avi.Close();
		avi = new BinaryWriter(File.Create(aviPath));
		index = new BinaryWriter(new MemoryStream());
		frames = 0;
		WriteHeaders(Header);
	}

	public static IEnumerator AddFrame()
	{
		yield return new WaitForEndOfFrame();
		// A capture stopped in the frame this one was started in has already been saved.
		if (avi == null) yield break;
		Texture2D screen = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
		screen.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		Color32[] pixels = screen.GetPixels32();
		Object.Destroy(screen);
		byte[] frame = new byte[FrameBytes];
		for (int y = 0; y < Height; y++)
			for (int x = 0; x < Width; x++)
			{
				Color32 c = pixels[y * Screen.height / Height * Screen.width + x * Screen.width / Width];
				int i = (y * Width + x) * 3;
				frame[i] = c.b;
				frame[i + 1] = c.g;
				frame[i + 2] = c.r;
			}
		Chunk("00db", frame);
		long samples = (long)(frames + 1) * sampleRate * Scale / Rate - (long)frames * sampleRate * Scale / Rate;
		Chunk("01wb", new byte[samples * 2]);
		frames++;
	}

	public static void SaveVideo()
	{
		long moviEnd = avi.BaseStream.Position;
		Id("idx1");
		avi.Write((int)index.BaseStream.Length);
		avi.Write(((MemoryStream)index.BaseStream).ToArray());
		WriteHeaders(moviEnd);
		avi.Close();
		avi = null;
	}

	static void Id(string fourcc)
	{
		avi.Write(fourcc.ToCharArray());
	}

	static void Chunk(string fourcc, byte[] data)
	{
		index.Write(fourcc.ToCharArray());
		index.Write(0x10); // AVIIF_KEYFRAME
		index.Write((int)(avi.BaseStream.Position - (Header - 4))); // from the 'movi' id
		index.Write(data.Length);
		Id(fourcc);
		avi.Write(data.Length);
		avi.Write(data);
	}

	// Writes the headers for the frames so far; the 'movi' list ends at moviEnd, the file at its end or there.
	static void WriteHeaders(long moviEnd)
	{
		long end = System.Math.Max(avi.BaseStream.Length, moviEnd);
		long samples = (long)frames * sampleRate * Scale / Rate;
		avi.Seek(0, SeekOrigin.Begin);
		Id("RIFF"); avi.Write((int)(end - 8)); Id("AVI ");
		Id("LIST"); avi.Write(294); Id("hdrl");
		Id("avih"); avi.Write(56);
		avi.Write(1000000 * Scale / Rate); // dwMicroSecPerFrame
		avi.Write((FrameBytes + 16) * Rate / Scale + sampleRate * 2); // dwMaxBytesPerSec
		avi.Write(0); // dwPaddingGranularity
		avi.Write(0x110); // AVIF_HASINDEX | AVIF_ISINTERLEAVED
		avi.Write(frames); // dwTotalFrames
		avi.Write(0); // dwInitialFrames
		avi.Write(2); // dwStreams
		avi.Write(FrameBytes); // dwSuggestedBufferSize
		avi.Write(Width); avi.Write(Height);
		avi.Write(new byte[16]); // dwReserved
		Id("LIST"); avi.Write(116); Id("strl");
		Id("strh"); avi.Write(56); Id("vids"); Id("DIB ");
		avi.Write(0); avi.Write(0); avi.Write(0); // dwFlags, wPriority + wLanguage, dwInitialFrames
		avi.Write(Scale); avi.Write(Rate); avi.Write(0); avi.Write(frames); // dwScale, dwRate, dwStart, dwLength
		avi.Write(FrameBytes); avi.Write(-1); avi.Write(0); // dwSuggestedBufferSize, dwQuality, dwSampleSize
		avi.Write((short)0); avi.Write((short)0); avi.Write((short)Width); avi.Write((short)Height); // rcFrame
		Id("strf"); avi.Write(40); // BITMAPINFOHEADER
		avi.Write(40); avi.Write(Width); avi.Write(Height); // biSize, biWidth, biHeight (positive: bottom-up)
		avi.Write((short)1); avi.Write((short)24); avi.Write(0); avi.Write(FrameBytes); // planes, bits, BI_RGB, biSizeImage
		avi.Write(0); avi.Write(0); avi.Write(0); avi.Write(0);
		Id("LIST"); avi.Write(94); Id("strl");
		Id("strh"); avi.Write(56); Id("auds"); avi.Write(0); // no handler
		avi.Write(0); avi.Write(0); avi.Write(0);
		avi.Write(1); avi.Write(sampleRate); avi.Write(0); avi.Write((int)samples); // dwScale, dwRate, dwStart, dwLength
		avi.Write((sampleRate * Scale / Rate + 1) * 2); avi.Write(-1); avi.Write(2); // dwSuggestedBufferSize, dwQuality, dwSampleSize
		avi.Write(0L); // rcFrame
		Id("strf"); avi.Write(18); // WAVEFORMATEX
		avi.Write((short)1); avi.Write((short)1); avi.Write(sampleRate); avi.Write(sampleRate * 2); // PCM, mono, rate, bytes/s
		avi.Write((short)2); avi.Write((short)16); avi.Write((short)0); // nBlockAlign, wBitsPerSample, cbSize
		Id("LIST"); avi.Write((int)(moviEnd - (Header - 4))); Id("movi");
		avi.Seek(0, SeekOrigin.End);
	}
}
