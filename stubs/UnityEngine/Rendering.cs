// Stand-in for Unity's rendering classes (nothing is rendered here; Unity itself is not available):
// meshes keep real arrays (bounds, normals from RecalculateNormals), cameras do real perspective
// math for WorldToScreenPoint/ScreenToWorldPoint/ScreenPointToRay, materials keep their properties,
// Texture2D keeps pixels (LoadImage and EncodeToPNG through StbImageSharp/StbImageWriteSharp),
// render textures, cubemaps and what cameras draw stay blank.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Materials keep their values in one name-keyed dictionary, with texture offset and scale
	/// stored under suffixed keys. Renderer.materials and MeshFilter.mesh replace the shared
	/// material array or mesh with copies on first use, so later edits leave the original objects
	/// alone. The camera maps points between world, camera, viewport and screen space using its
	/// transform, its field of view or orthographic size, its aspect and its pixelRect.
	/// </summary>
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12 }
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7 }
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureWrapMode { Repeat, Clamp }
	public enum CubemapFace { PositiveX, NegativeX, PositiveY, NegativeY, PositiveZ, NegativeZ }
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
	public enum RenderingPath { UsePlayerSettings = -1, VertexLit = 0, Forward = 1, DeferredLighting = 2 }
	public enum LightType { Spot, Directional, Point, Area }
	public enum LightShadows { None, Hard, Soft }
	public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
		/// <summary>
		/// Any name gives a shader, created on first request and cached so later calls with the
		/// same name return the same object; Unity instead returns null for a shader it cannot
		/// find.
		/// </summary>
		public static Shader Find(string name)
		{
			Shader s;
			if (!shaders.TryGetValue(name, out s)) shaders[name] = s = new Shader { m_Name = name };
			return s;
		}
		public int renderQueue = 2000;
	}

	public class Material : Object
	{
		public Shader shader;
		public int renderQueue = 2000;
		[NonSerialized] Dictionary<string, object> props = new Dictionary<string, object>();
		public Material() { shader = Shader.Find("Diffuse"); }
		public Material(Shader shader) { this.shader = shader; }
		/// <summary>
		/// The shader source in contents is ignored and the shader is always the one named Custom,
		/// whereas Unity builds the material's shader from that text.
		/// </summary>
		public Material(string contents) { shader = Shader.Find("Custom"); }
		public Material(Material source) { shader = source.shader; renderQueue = source.renderQueue; m_Name = source.name; props = new Dictionary<string, object>(source.props); }
		T Get<T>(string n, T d) { object v; return props.TryGetValue(n, out v) && v is T ? (T)v : d; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }
		public void SetColor(string n, Color c) { props[n] = c; }
		public Color GetColor(string n) { return Get(n, Color.white); }
		public void SetFloat(string n, float v) { props[n] = v; }
		public float GetFloat(string n) { return Get(n, 0f); }
		public void SetTexture(string n, Texture t) { props[n] = t; }
		public Texture GetTexture(string n) { return Get<Texture>(n, null); }
		public void SetTextureOffset(string n, Vector2 o) { props[n + "_ST_offset"] = o; }
		public Vector2 GetTextureOffset(string n) { return Get(n + "_ST_offset", Vector2.zero); }
		public void SetTextureScale(string n, Vector2 s) { props[n + "_ST_scale"] = s; }
		public Vector2 GetTextureScale(string n) { return Get(n + "_ST_scale", Vector2.one); }
		public void SetVector(string n, Vector4 v) { props[n] = v; }
		public Vector4 GetVector(string n) { return Get(n, Vector4.zero); }
		/// <summary>
		/// Only properties set on this material, plus _Color and _MainTex, count as present; Unity
		/// answers from the properties the shader declares, so a shader's own properties are not
		/// seen here until set.
		/// </summary>
		public bool HasProperty(string n) { return props.ContainsKey(n) || n == "_Color" || n == "_MainTex"; }
		public void CopyPropertiesFromMaterial(Material m) { props = new Dictionary<string, object>(m.props); }
	}

	public class Texture : Object
	{
		public int width, height;
		public FilterMode filterMode = FilterMode.Bilinear;
		public TextureWrapMode wrapMode;
		public int anisoLevel = 1;
		public float mipMapBias;
	}

	public class Texture2D : Texture
	{
		[NonSerialized] Color[] pixels;
		public TextureFormat format = TextureFormat.ARGB32;
		public int mipmapCount = 1;
		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width; this.height = height; this.format = format;
			pixels = new Color[width * height];
		}
		internal Color[] Pixels { get { if (pixels == null || pixels.Length != width * height) pixels = new Color[width * height]; return pixels; } }
		public Color GetPixel(int x, int y)
		{
			// Out-of-range coordinates are always clamped to the edge, whatever wrapMode says;
			// Unity clamps or repeats them according to the texture's wrap mode.
			x = Mathf.Clamp(x, 0, width - 1); y = Mathf.Clamp(y, 0, height - 1);
			return width * height == 0 ? Color.clear : Pixels[y * width + x];
		}
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) Pixels[y * width + x] = c; }
		public Color[] GetPixels() { return (Color[])Pixels.Clone(); }
		public Color[] GetPixels(int x, int y, int w, int h)
		{
			Color[] r = new Color[w * h];
			for (int j = 0; j < h; j++) for (int i = 0; i < w; i++) r[j * w + i] = GetPixel(x + i, y + j);
			return r;
		}
		public void SetPixels(Color[] colors) { Array.Copy(colors, Pixels, Math.Min(colors.Length, Pixels.Length)); }
		public void SetPixels(int x, int y, int w, int h, Color[] colors) { for (int j = 0; j < h; j++) for (int i = 0; i < w; i++) SetPixel(x + i, y + j, colors[j * w + i]); }
		public Color32[] GetPixels32() { return Pixels.Select(c => (Color32)c).ToArray(); }
		public void SetPixels32(Color32[] colors) { SetPixels(colors.Select(c => (Color)c).ToArray()); }
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
		public bool Resize(int w, int h) { width = w; height = h; pixels = new Color[w * h]; return true; }
		public bool Resize(int w, int h, TextureFormat f, bool mipmap) { format = f; return Resize(w, h); }
		/// <summary>Reads from the active render target; nothing is rendered here, so the pixels read are blank (black).</summary>
		public void ReadPixels(Rect source, int destX, int destY) { ReadPixels(source, destX, destY, true); }
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
		{
			for (int j = 0; j < (int)source.height; j++) for (int i = 0; i < (int)source.width; i++) SetPixel(destX + i, destY + j, Color.black);
		}
		public bool LoadImage(byte[] data)
		{
			try
			{
				StbImageSharp.ImageResult img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
				width = img.Width; height = img.Height;
				pixels = new Color[width * height];
				for (int y = 0; y < height; y++)
					for (int x = 0; x < width; x++)
					{
						int s = ((height - 1 - y) * width + x) * 4; // images are stored top row first; Unity's rows go up
						pixels[y * width + x] = new Color32(img.Data[s], img.Data[s + 1], img.Data[s + 2], img.Data[s + 3]);
					}
				return true;
			}
			catch (Exception)
			{
				width = height = 8; pixels = new Color[64];
				for (int i = 0; i < 64; i++) pixels[i] = new Color(1, 0, 0, 1); // Unity shows a red "?" image for data it can't read
				return false;
			}
		}
		byte[] Rgba()
		{
			byte[] d = new byte[width * height * 4];
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
				{
					Color32 c = Pixels[y * width + x];
					int s = ((height - 1 - y) * width + x) * 4;
					d[s] = c.r; d[s + 1] = c.g; d[s + 2] = c.b; d[s + 3] = c.a;
				}
			return d;
		}
		public byte[] EncodeToPNG()
		{
			using (MemoryStream m = new MemoryStream())
			{
				new StbImageWriteSharp.ImageWriter().WritePng(Rgba(), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, m);
				return m.ToArray();
			}
		}
		public byte[] EncodeToJPG() { return EncodeToJPG(75); }
		public byte[] EncodeToJPG(int quality)
		{
			using (MemoryStream m = new MemoryStream())
			{
				new StbImageWriteSharp.ImageWriter().WriteJpg(Rgba(), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, m, quality);
				return m.ToArray();
			}
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;
		public int depth;
		public RenderTextureFormat format;
		public int antiAliasing = 1;
		public bool isPowerOfTwo, useMipMap, isCubemap;
		[NonSerialized] bool created;
		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { this.width = width; this.height = height; this.depth = depth; this.format = format; }
		public bool Create() { created = true; return true; }
		public void Release() { created = false; }
		public bool IsCreated() { return created; }
		public void DiscardContents() { }
		/// <summary>
		/// Each call makes a fresh RenderTexture and ReleaseTemporary gives nothing back, while
		/// Unity reuses temporary textures from a pool.
		/// </summary>
		public static RenderTexture GetTemporary(int width, int height, int depth = 0) { return new RenderTexture(width, height, depth); }
		public static void ReleaseTemporary(RenderTexture t) { }
	}

	public class Cubemap : Texture
	{
		public TextureFormat format;
		public Cubemap(int size, TextureFormat format, bool mipmap) { width = height = size; this.format = format; }
		/// <summary>
		/// A pixel set on a face is not kept and GetPixel always gives black, unlike Unity, which
		/// stores face pixels and returns them.
		/// </summary>
		public void SetPixel(CubemapFace face, int x, int y, Color color) { }
		public Color GetPixel(CubemapFace face, int x, int y) { return Color.black; }
		public void Apply() { }
	}

	public class Mesh : Object
	{
		Vector3[] m_Vertices = new Vector3[0], m_Normals = new Vector3[0];
		Vector4[] m_Tangents = new Vector4[0];
		Vector2[] m_Uv = new Vector2[0], m_Uv2 = new Vector2[0];
		Color[] m_Colors = new Color[0];
		List<int[]> m_SubMeshes = new List<int[]> { new int[0] };
		public Bounds bounds;
		public Mesh() { }
		public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = (Vector3[])(value ?? new Vector3[0]).Clone(); RecalculateBounds(); } }
		public Vector3[] normals { get { return (Vector3[])m_Normals.Clone(); } set { m_Normals = (Vector3[])(value ?? new Vector3[0]).Clone(); } }
		public Vector4[] tangents { get { return (Vector4[])m_Tangents.Clone(); } set { m_Tangents = (Vector4[])(value ?? new Vector4[0]).Clone(); } }
		public Vector2[] uv { get { return (Vector2[])m_Uv.Clone(); } set { m_Uv = (Vector2[])(value ?? new Vector2[0]).Clone(); } }
		public Vector2[] uv1 { get { return uv2; } set { uv2 = value; } }
		public Vector2[] uv2 { get { return (Vector2[])m_Uv2.Clone(); } set { m_Uv2 = (Vector2[])(value ?? new Vector2[0]).Clone(); } }
		public Color[] colors { get { return (Color[])m_Colors.Clone(); } set { m_Colors = (Color[])(value ?? new Color[0]).Clone(); } }
		public Color32[] colors32 { get { return m_Colors.Select(c => (Color32)c).ToArray(); } set { m_Colors = value.Select(c => (Color)c).ToArray(); } }
		public int[] triangles
		{
			get { return m_SubMeshes.SelectMany(t => t).ToArray(); }
			set { m_SubMeshes = new List<int[]> { (int[])(value ?? new int[0]).Clone() }; RecalculateBounds(); }
		}
		public int vertexCount { get { return m_Vertices.Length; } }
		public int subMeshCount
		{
			get { return m_SubMeshes.Count; }
			set { while (m_SubMeshes.Count < value) m_SubMeshes.Add(new int[0]); if (value > 0 && m_SubMeshes.Count > value) m_SubMeshes.RemoveRange(value, m_SubMeshes.Count - value); }
		}
		public void SetTriangles(int[] tris, int submesh) { subMeshCount = Math.Max(subMeshCount, submesh + 1); m_SubMeshes[submesh] = (int[])tris.Clone(); }
		public int[] GetTriangles(int submesh) { return (int[])m_SubMeshes[submesh].Clone(); }
		public void Clear() { m_Vertices = new Vector3[0]; m_Normals = new Vector3[0]; m_Tangents = new Vector4[0]; m_Uv = new Vector2[0]; m_Uv2 = new Vector2[0]; m_Colors = new Color[0]; m_SubMeshes = new List<int[]> { new int[0] }; bounds = new Bounds(); }
		public void RecalculateBounds()
		{
			if (m_Vertices.Length == 0) { bounds = new Bounds(); return; }
			Vector3 min = m_Vertices[0], max = m_Vertices[0];
			foreach (Vector3 v in m_Vertices) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
			bounds = new Bounds((min + max) * 0.5f, max - min);
		}
		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[m_Vertices.Length];
			foreach (int[] tris in m_SubMeshes)
				for (int i = 0; i + 2 < tris.Length; i += 3)
				{
					int a = tris[i], b = tris[i + 1], c = tris[i + 2];
					if (a >= n.Length || b >= n.Length || c >= n.Length) continue;
					Vector3 f = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
					n[a] += f; n[b] += f; n[c] += f;
				}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			m_Normals = n;
		}
		public void CombineMeshes(CombineInstance[] combine) { CombineMeshes(combine, true, true); }
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes) { CombineMeshes(combine, mergeSubMeshes, true); }
		/// <summary>
		/// Only positions, normals, the first UV set and the triangle lists carry over, because
		/// Clear empties tangents, uv2 and colors; Unity's CombineMeshes also merges those
		/// channels.
		/// </summary>
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
		{
			List<Vector3> v = new List<Vector3>(), n = new List<Vector3>();
			List<Vector2> uvs = new List<Vector2>();
			List<int[]> subs = new List<int[]>();
			List<int> merged = new List<int>();
			foreach (CombineInstance c in combine)
			{
				if (c.mesh == null) continue;
				Matrix4x4 m = useMatrices ? c.transform : Matrix4x4.identity;
				int start = v.Count;
				v.AddRange(c.mesh.m_Vertices.Select(p => m.MultiplyPoint3x4(p)));
				n.AddRange(c.mesh.m_Normals.Length == c.mesh.m_Vertices.Length ? c.mesh.m_Normals.Select(p => m.MultiplyVector(p).normalized) : c.mesh.m_Vertices.Select(p => Vector3.zero));
				uvs.AddRange(c.mesh.m_Uv.Length == c.mesh.m_Vertices.Length ? c.mesh.m_Uv : c.mesh.m_Vertices.Select(p => Vector2.zero));
				int[] tris = c.mesh.m_SubMeshes[Math.Min(c.subMeshIndex, c.mesh.m_SubMeshes.Count - 1)].Select(i => i + start).ToArray();
				if (mergeSubMeshes) merged.AddRange(tris); else subs.Add(tris);
			}
			Clear();
			m_Vertices = v.ToArray(); m_Normals = n.ToArray(); m_Uv = uvs.ToArray();
			m_SubMeshes = mergeSubMeshes ? new List<int[]> { merged.ToArray() } : subs;
			RecalculateBounds();
		}
		public void Optimize() { }
		public void MarkDynamic() { }
		internal Mesh Copy()
		{
			Mesh m = (Mesh)MemberwiseClone();
			m.NewInstanceID();
			m.m_SubMeshes = m_SubMeshes.Select(t => (int[])t.Clone()).ToList();
			return m;
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh;
		public int subMeshIndex;
		public Matrix4x4 transform;
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		[NonSerialized] Mesh instanced;
		public Mesh mesh
		{
			get
			{
				// As in Unity: with no mesh assigned a new one is created and assigned.
				if (sharedMesh == null) { sharedMesh = new Mesh(); instanced = sharedMesh; }
				if (instanced != sharedMesh) { sharedMesh = sharedMesh.Copy(); instanced = sharedMesh; }
				return sharedMesh;
			}
			set { sharedMesh = value; instanced = value; }
		}
	}

	public class Renderer : Component
	{
		internal bool m_Enabled = true;
		public Material[] sharedMaterials = new Material[0];
		[NonSerialized] bool instanced;
		public bool castShadows = true, receiveShadows = true;
		public int lightmapIndex = -1;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public Material sharedMaterial
		{
			get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
			set { if (sharedMaterials.Length == 0) sharedMaterials = new Material[1]; sharedMaterials[0] = value; }
		}
		public Material[] materials
		{
			get
			{
				if (!instanced) { sharedMaterials = sharedMaterials.Select(m => m == null ? null : new Material(m) { m_Name = m.name + " (Instance)" }).ToArray(); instanced = true; }
				return sharedMaterials;
			}
			set { sharedMaterials = value; instanced = true; }
		}
		public Material material
		{
			get { if (sharedMaterials.Length == 0) sharedMaterials = new[] { new Material() }; return materials[0]; }
			set { sharedMaterial = value; instanced = true; }
		}
		public bool isVisible { get { return m_Enabled && gameObject.activeInHierarchy; } }
		public Bounds bounds
		{
			get
			{
				MeshFilter f = GetComponent<MeshFilter>();
				Mesh m = f != null ? f.sharedMesh : (this is SkinnedMeshRenderer ? ((SkinnedMeshRenderer)this).sharedMesh : null);
				Bounds l = m != null ? m.bounds : new Bounds();
				Matrix4x4 w = transform.localToWorldMatrix;
				Bounds b = new Bounds(w.MultiplyPoint3x4(l.center), Vector3.zero);
				for (int i = 0; i < 8; i++)
					b.Encapsulate(w.MultiplyPoint3x4(l.center + Vector3.Scale(l.extents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
				return b;
			}
		}
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh; public bool updateWhenOffscreen; public Transform[] bones = new Transform[0]; }
	public class LineRenderer : Renderer
	{
		public bool useWorldSpace = true;
		[NonSerialized] public Vector3[] positions = new Vector3[0];
		public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
		/// <summary>
		/// The width and color arguments are ignored and not stored, unlike Unity's LineRenderer,
		/// which keeps them.
		/// </summary>
		public void SetWidth(float start, float end) { }
		public void SetColors(Color start, Color end) { }
	}
	public class TrailRenderer : Renderer { public float time = 5, startWidth = 1, endWidth = 1; public bool autodestruct; }

	public class Skybox : Behaviour { public Material material; }

	public class Light : Behaviour
	{
		public LightType type = LightType.Point;
		public Color color = Color.white;
		public float intensity = 1f, range = 10f, spotAngle = 30f, shadowStrength = 1f;
		public LightShadows shadows;
		public int cullingMask = -1;
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, depth, orthographicSize = 100f;
		public bool orthographic;
		public Rect rect = new Rect(0, 0, 1, 1);
		public int cullingMask = -1;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0.02f);
		public RenderTexture targetTexture;
		public RenderingPath renderingPath = RenderingPath.UsePlayerSettings;
		public float[] layerCullDistances = new float[32];
		[NonSerialized] float m_Aspect = -1;

		public static Camera main { get { return allCameras.FirstOrDefault(c => c.gameObject.tag == "MainCamera"); } }
		/// <summary>
		/// This always gives the main camera; in Unity, current is the camera doing the rendering
		/// within a render callback.
		/// </summary>
		public static Camera current { get { return main; } }
		public static Camera[] allCameras
		{
			get
			{
				return UnityPlayer.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Camera>()).Where(c => c.enabled && !c.destroyed).ToArray();
			}
		}
		public Rect pixelRect
		{
			get
			{
				float w = targetTexture != null ? targetTexture.width : Screen.width, h = targetTexture != null ? targetTexture.height : Screen.height;
				return new Rect(rect.x * w, rect.y * h, rect.width * w, rect.height * h);
			}
			set
			{
				float w = targetTexture != null ? targetTexture.width : Screen.width, h = targetTexture != null ? targetTexture.height : Screen.height;
				rect = new Rect(value.x / w, value.y / h, value.width / w, value.height / h);
			}
		}
		public float pixelWidth { get { return pixelRect.width; } }
		public float pixelHeight { get { return pixelRect.height; } }
		public float aspect { get { return m_Aspect > 0 ? m_Aspect : pixelRect.height > 0 ? pixelRect.width / pixelRect.height : 1f; } set { m_Aspect = value; } }
		public void ResetAspect() { m_Aspect = -1; }

		// camera space: x right, y up, z forward
		Vector3 ToCamera(Vector3 world) { return Quaternion.Inverse(transform.rotation) * (world - transform.position); }
		Vector3 FromCamera(Vector3 local) { return transform.position + transform.rotation * local; }
		float HalfHeightAt(float z) { return orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 c = ToCamera(position);
			float hh = HalfHeightAt(c.z), hw = hh * aspect;
			if (!orthographic && Mathf.Abs(c.z) < 1e-6f) c.z = 1e-6f;
			if (!orthographic) { hh = Mathf.Abs(c.z) * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); hw = hh * aspect; }
			float sx = c.x / hw, sy = c.y / hh;
			if (!orthographic && c.z < 0) { sx = -sx; sy = -sy; }
			return new Vector3((sx + 1) * 0.5f, (sy + 1) * 0.5f, c.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float hh = HalfHeightAt(position.z), hw = hh * aspect;
			return FromCamera(new Vector3((position.x * 2 - 1) * hw, (position.y * 2 - 1) * hh, position.z));
		}
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			Rect p = pixelRect;
			return new Vector3(p.x + v.x * p.width, p.y + v.y * p.height, v.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return new Vector3((position.x - p.x) / p.width, (position.y - p.y) / p.height, position.z);
		}
		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }
		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 far = ViewportToWorldPoint(new Vector3(position.x, position.y, farClipPlane));
			return new Ray(near, far - near);
		}
		public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
		public void Render() { }
		public bool RenderToCubemap(Cubemap cubemap) { return true; }
		public bool RenderToCubemap(Cubemap cubemap, int faceMask) { return true; }
		public bool RenderToCubemap(RenderTexture cubemap) { return true; }
		public bool RenderToCubemap(RenderTexture cubemap, int faceMask) { return true; }
	}

	public static class RenderSettings
	{
		public static Material skybox;
		public static bool fog;
		public static Color fogColor = Color.gray, ambientLight = new Color(0.2f, 0.2f, 0.2f, 1);
		public static float fogDensity = 0.01f, fogStartDistance, fogEndDistance = 300, haloStrength = 0.5f, flareStrength = 1;
		public static FogMode fogMode = FogMode.ExponentialSquared;
	}

	public static class QualitySettings
	{
		public static int vSyncCount = 1, antiAliasing, pixelLightCount = 4;
		public static float shadowDistance = 150, lodBias = 1;
		static int level = 3;
		public static string[] names { get { return new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" }; } }
		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index) { level = index; }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = index; }
	}

	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
		public static void DrawTexture(Rect screenRect, Texture texture) { }
	}
}
