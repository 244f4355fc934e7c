/*
 * Points every vertex normal of this object's mesh straight up, so the grass is shaded the same
 * wherever a vertex faces. Afterwards it looks up the transform of the object named Main Camera.
 */
using System;

[Serializable]
public class GrassControl : UnityEngine.MonoBehaviour
{
	private UnityEngine.Transform cam;

	private float dist;

	public virtual void Start()
	{
		UnityEngine.MeshFilter meshFilter = (UnityEngine.MeshFilter)this.GetComponent(typeof(UnityEngine.MeshFilter));
		if (meshFilter != null)
		{
			UnityEngine.Mesh mesh = meshFilter.mesh;
			UnityEngine.Vector3[] normals = mesh.normals;
			for (int i = 0; i < normals.Length; i++)
			{
				normals[i] = new UnityEngine.Vector3(0f, 1f, 0f);
			}
			mesh.normals = normals;
		}
		cam = UnityEngine.GameObject.Find("Main Camera").transform;
	}

	public virtual void Main()
	{
	}
}
