using UnityEngine;

/// <summary>
/// Blank placeholder art for the scenes: the game ships no images, sounds, movies or skins here.
/// </summary>
public static class Art
{
	public static Texture2D Texture(string name) { return new Texture2D(4, 4) { name = name }; }
	public static AudioClip Clip(string name, float seconds = 1f) { return new AudioClip(name, seconds); }
	public static GUISkin Skin(string name) { return new GUISkin { name = name }; }
	public static GUIStyle Style(string name) { return new GUIStyle { name = name }; }
	public static Material Material(string name) { return new Material(Shader.Find("Diffuse")) { name = name }; }
	public static RenderTexture RenderTexture(string name, int size = 1024) { return new RenderTexture(size, size, 24) { name = name }; }
	public static MovieTexture Movie(string name, float seconds) { return new MovieTexture(name, seconds); }

	/// <summary>Gives a script blank art in every skin, style, texture and render texture field, named after the field.</summary>
	public static T Blanks<T>(T script) where T : Component
	{
		foreach (System.Reflection.FieldInfo f in typeof(T).GetFields())
		{
			if (f.FieldType == typeof(GUISkin)) f.SetValue(script, Skin(f.Name));
			else if (f.FieldType == typeof(GUIStyle)) f.SetValue(script, Style(f.Name));
			else if (f.FieldType == typeof(Texture2D)) f.SetValue(script, Texture(f.Name));
			else if (f.FieldType == typeof(RenderTexture)) f.SetValue(script, RenderTexture(f.Name));
		}
		return script;
	}

	/// <summary>An object with a component, under a parent.</summary>
	public static T Add<T>(string name, Transform parent = null) where T : Component
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		return go.AddComponent<T>();
	}

	public static GameObject Child(Transform parent, string name, Vector3 localPosition)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = localPosition;
		return go;
	}
}
