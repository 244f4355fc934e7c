/// <summary>
/// One impact sound: time since start, and pitch and volume stored as hundredths in a byte.
/// </summary>
public class QuickSoundData
{
	public float timefr;
	public byte sPitch;
	public byte sVolume;

	public QuickSoundData(float timefr, byte sPitch, byte sVolume)
	{
		this.timefr = timefr;
		this.sPitch = sPitch;
		this.sVolume = sVolume;
	}
}
