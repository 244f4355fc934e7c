/*
 * Plain holder for a time stamp, position, rotation, bike style and the isMale and isToDestroy
 * flags, each copied in by the constructor.
 */
using UnityEngine;

public class InstanceData {
	public bool isMale;
	public float timefr;
	public int bikeStyle;
	public Vector3 pos;
	public Quaternion rot;
	public bool isToDestroy;

	public InstanceData(bool isMale, int bikeStyle, float timefr, Vector3 pos, Quaternion rot, bool isToDestroy) {
		this.isMale = isMale;
		this.timefr = timefr;
		this.pos = pos;
		this.rot = rot;
		this.bikeStyle = bikeStyle;
		this.isToDestroy = isToDestroy;
	}
}
