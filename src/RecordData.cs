/// <summary>
/// One transform sample: time since start, position (x, y, z) and rotation (x, y, z, w).
/// </summary>
public class RecordData
{
  public float timefr;
  public float[] dataPos;
  public float[] dataRot;

  public RecordData()
  {
  }
}
