using UnityEngine;

/// <summary>
/// Smooths a track line for the terrain generators: between each pair of points it puts factor
/// points on a curve through the line (Catmull-Rom in height and depth, even steps in x, so x keeps
/// increasing). The first and last points stay; the input array is not changed.
/// </summary>
public class Smoother
{
	public static Vector3[] SmoothArray(Vector3[] points, int factor)
	{
		if (points.Length < 2 || factor < 1)
			return (Vector3[])points.Clone();
		Vector3[] result = new Vector3[(points.Length - 1) * (factor + 1) + 1];
		int k = 0;
		for (int i = 0; i < points.Length - 1; i++)
		{
			Vector3 p0 = points[i > 0 ? i - 1 : i];
			Vector3 p1 = points[i];
			Vector3 p2 = points[i + 1];
			Vector3 p3 = points[i + 2 < points.Length ? i + 2 : i + 1];
			for (int j = 0; j <= factor; j++)
			{
				float t = (float)j / (factor + 1);
				Vector3 p = 0.5f * ((2f * p1) + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t * t + (3f * p1 - p0 - 3f * p2 + p3) * t * t * t);
				p.x = Mathf.Lerp(p1.x, p2.x, t);
				result[k++] = p;
			}
		}
		result[k] = points[points.Length - 1];
		return result;
	}
}
