/// <summary>
/// One sound of a crashed bike; kept in Recorder.CrashSounds and CrashSounds2.
/// </summary>
public class CrashedSoundData
{
}
