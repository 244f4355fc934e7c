/// <summary>
/// Data holder for a track obstacle: name, track number, position and rotation as three floats
/// each, a dynamic flag and a scale; both constructors default to zero vectors, dynamic true and
/// scale 50.
/// </summary>
public class TrackObstacle
{
  public string name;

  public int trackID;

  public bool isDynamic;
  public float[] position, rotation;
  public float scale;

  public TrackObstacle()
  {
    this.name = string.Empty;
    trackID = 0;    
    this.position = new float[3] { 0, 0, 0 };
    this.rotation = new float[3] { 0, 0, 0 };
    isDynamic = true;
    scale = 50;
  }

  public TrackObstacle(string name, int trackID)
  {
    this.name = name;
    this.trackID = trackID;
    this.position = new float[3] { 0, 0, 0 };
    this.rotation = new float[3] { 0, 0, 0 };
    isDynamic = true;
    scale = 50;
  }
}
