/*
 * Bakes one reflection cubemap from this object's position and hands it to the shared material's
 * _Cube slot. InitCubemap creates a hidden, disabled camera and a 256-pixel cube render texture
 * when they are absent, renders into the texture and then destroys the camera. OnDisable releases
 * both.
 */
using System;

[Serializable]
public class CubemapGenerator : UnityEngine.MonoBehaviour
{
	private int cubemapSize;

	private UnityEngine.Camera cam;

	private UnityEngine.RenderTexture rtex;

	public CubemapGenerator()
	{
		cubemapSize = 256;
	}

	public virtual void Start()
	{
		StartCoroutine(InitCubemap());
	}

	public virtual System.Collections.IEnumerator InitCubemap()
	{
		yield return null;
		// The snapshot waits one frame and then 12 more seconds, so it captures the scene as it
		// stands at that point.
		yield return new UnityEngine.WaitForSeconds(12f);
		if (!cam)
		{
			UnityEngine.GameObject cameraObject = new UnityEngine.GameObject("CubemapCamera", new System.Type[]{typeof(UnityEngine.Camera)});
			cameraObject.hideFlags = UnityEngine.HideFlags.NotEditable | UnityEngine.HideFlags.HideAndDontSave;
			cameraObject.transform.position = this.transform.position;
			cameraObject.transform.rotation = UnityEngine.Quaternion.identity;
			cam = cameraObject.camera;
			cam.renderingPath = UnityEngine.RenderingPath.VertexLit;
			cam.clearFlags = UnityEngine.CameraClearFlags.Skybox;
			cam.farClipPlane = 10000f;
			cam.enabled = false;
		}
		if (!rtex)
		{
			rtex = new UnityEngine.RenderTexture(cubemapSize, cubemapSize, 16);
			rtex.isPowerOfTwo = true;
			rtex.isCubemap = true;
			rtex.hideFlags = UnityEngine.HideFlags.NotEditable | UnityEngine.HideFlags.HideAndDontSave;
			// Set on sharedMaterial, so every renderer that uses this material shows the same
			// cubemap.
			this.renderer.sharedMaterial.SetTexture("_Cube", rtex);
		}
		cam.transform.position = this.transform.position;
		// Mask 63 has all six face bits set, so every face is rendered.
		cam.RenderToCubemap(rtex, 63);
		// The hidden camera's object goes with it, as it is made again at the next snapshot.
		UnityEngine.Object.DestroyImmediate(cam.gameObject);
	}

	public virtual void OnDisable()
	{
		if (cam)
		{
			UnityEngine.Object.DestroyImmediate(cam);
		}
		UnityEngine.Object.DestroyImmediate(rtex);
	}

	public virtual void Main()
	{
	}
}
