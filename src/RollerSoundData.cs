/// <summary>
/// One roller-sound sample: time since recording start, whether the source was playing, and pitch
/// in hundredths.
/// </summary>
public class RollerSoundData
{
  public float timefr;
  public bool isInPlay;
  public byte sPitch;

  public RollerSoundData(float timefr, bool isInPlay, byte sPitch)
  {
    this.timefr = timefr;
    this.isInPlay = isInPlay;
    this.sPitch = sPitch;
  }
}
