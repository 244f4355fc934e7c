/// <summary>
/// One engine sound sample of a bike; kept in Recorder.Sounds and Sounds2.
/// </summary>
public class MotoSoundData
{
}
