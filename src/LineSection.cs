/*
 * Serializable pair of a position and its up direction.
 */
using UnityEngine;

[System.Serializable]
public class LineSection
{
	public Vector3 point;
	
	public Vector3 upDir;
}
