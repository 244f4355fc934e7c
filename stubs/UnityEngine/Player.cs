// Stand-in for the Unity player loop (Unity itself is not available here): the scene's objects,
// scene loading by name through builders registered by the host (the Launcher), Awake/OnEnable/
// Start and the per-frame messages sent by reflection, coroutines, Invoke, end-of-frame Destroy,
// fixed steps with the physics stand-in, the GUI passes, and Instantiate's deep copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string methodName;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal IEnumerator Root;
		// what the routine waits for
		internal float waitUntil = float.MinValue;
		internal int waitFrame;
		internal object waitOn;
		internal int waitKind; // 0 frame/time, 1 end of frame, 2 fixed update

		internal void Stop()
		{
			done = true;
			if (owner != null) owner.coroutines.Remove(this);
		}
		internal bool Ready()
		{
			if (waitKind != 0) return false;
			if (Time.frameCount < waitFrame || Time.time < waitUntil) return false;
			if (waitOn is WWW && !((WWW)waitOn).isDone) return false;
			if (waitOn is Coroutine && !((Coroutine)waitOn).done) return false;
			return true;
		}
		internal void Step()
		{
			while (!done && stack.Count > 0)
			{
				IEnumerator top = stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { UnityPlayer.LogException(e); Stop(); return; }
				if (!moved) { stack.Pop(); continue; }
				object y = top.Current;
				waitKind = 0; waitOn = null; waitUntil = float.MinValue; waitFrame = Time.frameCount + 1;
				if (y is IEnumerator) { stack.Push((IEnumerator)y); continue; }
				if (y is WaitForSeconds) { waitUntil = Time.time + ((WaitForSeconds)y).seconds; waitFrame = 0; }
				else if (y is WaitForEndOfFrame) waitKind = 1;
				else if (y is WaitForFixedUpdate) waitKind = 2;
				else if (y is WWW || y is Coroutine) { waitOn = y; waitFrame = 0; if (Ready()) continue; }
				return;
			}
			Stop();
		}
	}

	public static class UnityPlayer
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<string> sceneOrder = new List<string>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		class Invocation { public MonoBehaviour target; public string method; public float time, repeat; }
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methodCache = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		static bool loading;
		static string pendingLevel;
		static float fixedAccumulator;
		static HashSet<long> triggerPairs = new HashSet<long>();
		/// <summary>Exceptions thrown by the game's scripts, logged and counted as Unity does.</summary>
		public static readonly List<Exception> Errors = new List<Exception>();
		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested;

		// ---- scenes ----
		public static void RegisterScene(string name, Action builder)
		{
			if (!scenes.ContainsKey(name)) sceneOrder.Add(name);
			scenes[name] = builder;
		}
		internal static bool HasScene(string name) { return scenes.ContainsKey(name); }
		internal static string SceneName(int index) { return sceneOrder[index]; }
		internal static void RequestLoad(string name)
		{
			if (!scenes.ContainsKey(name)) { Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings."); return; }
			pendingLevel = name;
		}
		/// <summary>Loads a scene now: everything not kept with DontDestroyOnLoad goes, the scene's builder runs, then Awake, OnEnable and OnLevelWasLoaded.</summary>
		public static void LoadScene(string name)
		{
			pendingLevel = null;
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parentT == null && !go.dontDestroy) DestroyNow(go);
			// Pending timed Destroy calls are dropped here, including those aimed at objects kept
			// with DontDestroyOnLoad, which Unity would still carry out.
			destroyQueue.Clear();
			Application.loadedLevelNameValue = name;
			Application.loadedLevelValue = sceneOrder.IndexOf(name);
			Time.levelLoadTime = Time.time;
			loading = true;
			try { scenes[name](); }
			finally { loading = false; }
			foreach (GameObject go in SceneObjects())
				if (go.transform.parentT == null && go.activeSelf) Activate(go);
			foreach (GameObject go in SceneObjects()) Send(go, "OnLevelWasLoaded", Application.loadedLevelValue);
		}
		/// <summary>Makes a GameObject (and its children) a prefab: kept out of the scene, it gets no messages and is only copied by Instantiate.</summary>
		public static GameObject MakePrefab(GameObject go)
		{
			foreach (Transform t in go.transform.AllInTree()) { t.gameObject.isPrefab = true; objects.Remove(t.gameObject); }
			return go;
		}
		/// <summary>Removes every object, coroutine and pending call, as at a fresh start (for tests).</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) go.destroyed = true;
			objects.Clear(); coroutines.Clear(); destroyQueue.Clear(); invokes.Clear(); triggerPairs.Clear();
			pendingLevel = null; fixedAccumulator = 0; Errors.Clear(); QuitRequested = false; hovered = pressed = null;
			Time.Reset(); Input.Reset(); GUI.Reset(); PlayerPrefs.Reset();
		}

		internal static void Register(GameObject go) { objects.Add(go); }
		internal static GameObject[] SceneObjects() { return objects.Where(g => !g.destroyed && !g.isPrefab).ToArray(); }
		internal static IEnumerable<MonoBehaviour> Behaviours()
		{
			foreach (GameObject go in SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour && !c.destroyed) yield return (MonoBehaviour)c;
			}
		}

		// ---- lifecycle ----
		internal static void ComponentAdded(Component c)
		{
			if (c.gameObject.isPrefab) return;
			if (!objects.Contains(c.gameObject)) return;
			if (loading || !c.gameObject.activeInHierarchy) return;
			Wake(c);
		}
		static void Wake(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null) { c.EngineAwake(); return; }
			if (!b.awoken)
			{
				b.awoken = true;
				Call(b, "Awake");
			}
			if (b.m_Enabled && !b.destroyed) Call(b, "OnEnable");
		}
		static void Activate(GameObject go)
		{
			foreach (Component c in go.components.ToArray()) if (!c.destroyed && go.activeInHierarchy) Wake(c);
			foreach (Transform t in go.transform.children.ToArray()) if (t.gameObject.activeSelf) Activate(t.gameObject);
		}
		static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null) continue;
				if (b.awoken && b.m_Enabled) Call(b, "OnDisable");
				foreach (Coroutine co in b.coroutines.ToArray()) co.Stop();
			}
			foreach (Transform t in go.transform.children.ToArray()) if (t.gameObject.activeSelf) Deactivate(t.gameObject);
		}
		internal static void ActiveChanged(GameObject go, bool nowActive)
		{
			if (go.isPrefab || loading || go.destroyed || !objects.Contains(go)) return;
			if (nowActive) Activate(go); else Deactivate(go);
		}
		internal static void EnabledChanged(Behaviour b, bool value)
		{
			MonoBehaviour m = b as MonoBehaviour;
			if (m == null || loading || b.gameObject.isPrefab || !m.awoken) return;
			Call(m, value ? "OnEnable" : "OnDisable");
		}

		// ---- messages ----
		internal static MethodInfo FindMethod(Type type, string name)
		{
			Dictionary<string, MethodInfo> cache;
			if (!methodCache.TryGetValue(type, out cache)) methodCache[type] = cache = new Dictionary<string, MethodInfo>();
			MethodInfo m;
			if (cache.TryGetValue(name, out m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderByDescending(x => x.GetParameters().Length).FirstOrDefault();
			cache[name] = m;
			return m;
		}
		internal static bool Call(MonoBehaviour b, string name, object arg = null, bool hasArg = false)
		{
			MethodInfo m = FindMethod(b.GetType(), name);
			if (m == null) return false;
			object[] args = null;
			if (m.GetParameters().Length == 1)
			{
				Type p = m.GetParameters()[0].ParameterType;
				if (arg != null && !p.IsInstanceOfType(arg))
				{
					try { arg = Convert.ChangeType(arg, p); } catch { return false; }
				}
				args = new object[] { arg };
			}
			try
			{
				object r = m.Invoke(b, args);
				if (r is IEnumerator) StartCoroutine(b, (IEnumerator)r, null);
			}
			catch (TargetInvocationException e) { LogException(e.InnerException); }
			return true;
		}
		internal static bool Send(GameObject go, string name, object arg)
		{
			bool any = false;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour && !c.destroyed) any |= Call((MonoBehaviour)c, name, arg, true);
			return any;
		}
		internal static void LogException(Exception e)
		{
			Errors.Add(e);
			Console.Error.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}
		internal static T[] TypedArray<T>(Type type, IEnumerable<T> items)
		{
			T[] list = items.ToArray();
			System.Array arr = System.Array.CreateInstance(type, list.Length);
			for (int i = 0; i < list.Length; i++) arr.SetValue(list[i], i);
			return (T[])arr;
		}
		internal static Type FindType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name) ?? a.GetType("UnityEngine." + name);
				if (t != null && typeof(Component).IsAssignableFrom(t)) return t;
			}
			throw new ArgumentException("No component class named " + name);
		}

		// ---- coroutines and Invoke ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Coroutine c = new Coroutine { owner = owner, methodName = methodName, Root = routine };
			if (routine == null) { c.done = true; return c; }
			if (!owner.gameObject.activeInHierarchy && !owner.gameObject.isPrefab)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				c.done = true; return c;
			}
			c.stack.Push(routine);
			owner.coroutines.Add(c);
			coroutines.Add(c);
			c.Step();
			return c;
		}
		static void RunCoroutines(int kind)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done || c.owner.destroyed) { c.Stop(); coroutines.Remove(c); continue; }
				if (kind == 0 ? c.Ready() : c.waitKind == kind) { c.waitKind = 0; c.Step(); }
				if (c.done) coroutines.Remove(c);
			}
		}
		internal static void AddInvoke(MonoBehaviour b, string method, float time, float repeat)
		{
			invokes.Add(new Invocation { target = b, method = method, time = Time.time + time, repeat = repeat });
		}
		internal static void CancelInvoke(MonoBehaviour b, string method)
		{
			invokes.RemoveAll(i => i.target == b && (method == null || i.method == method));
		}
		internal static bool IsInvoking(MonoBehaviour b, string method) { return invokes.Any(i => i.target == b && i.method == method); }
		static void RunInvokes()
		{
			foreach (Invocation i in invokes.ToArray())
			{
				if (i.target.destroyed) { invokes.Remove(i); continue; }
				if (Time.time < i.time) continue;
				if (i.repeat > 0) i.time += i.repeat; else invokes.Remove(i);
				if (i.target.gameObject.activeInHierarchy && i.target.enabled) Call(i.target, i.method);
			}
		}

		// ---- destroy ----
		internal static void QueueDestroy(Object obj, float t) { destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }
		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				if (go.activeInHierarchy && !go.isPrefab) Deactivate(go);
				foreach (Transform t in go.transform.AllInTree().Reverse().ToArray())
				{
					foreach (Component c in t.gameObject.components.ToArray())
					{
						MonoBehaviour b = c as MonoBehaviour;
						if (b != null && b.awoken && !go.isPrefab) Call(b, "OnDestroy");
						c.destroyed = true;
						if (b != null) { invokes.RemoveAll(i => i.target == b); foreach (Coroutine co in b.coroutines.ToArray()) co.Stop(); }
					}
					t.gameObject.destroyed = true;
					objects.Remove(t.gameObject);
				}
				if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
				go.transform.parentT = null;
				return;
			}
			Component comp = obj as Component;
			if (comp != null)
			{
				if (comp is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
				MonoBehaviour b = comp as MonoBehaviour;
				if (b != null && b.awoken && comp.gameObject.activeInHierarchy)
				{
					if (b.m_Enabled) Call(b, "OnDisable");
					Call(b, "OnDestroy");
				}
				if (b != null) { invokes.RemoveAll(i => i.target == b); foreach (Coroutine co in b.coroutines.ToArray()) co.Stop(); }
				comp.gameObject.components.Remove(comp);
				comp.destroyed = true;
				return;
			}
			obj.destroyed = true;
		}

		// ---- the frame ----
		/// <summary>Runs one frame: Start, FixedUpdate and the physics steps, Update, coroutines, LateUpdate, the GUI passes, the end of the frame.</summary>
		public static void Frame()
		{
			Time.BeginFrame();
			RunStarts();
			fixedAccumulator += Time.deltaTime;
			int steps = 0;
			// At most 50 fixed steps run per frame and the rest of the accumulator carries over,
			// while Unity bounds the catch-up through Time.maximumDeltaTime instead.
			while (fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0 && steps++ < 50)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.inFixedStep = true;
				Time.fixedTime += Time.fixedDeltaTime;
				foreach (MonoBehaviour b in Behaviours()) if (b.m_Enabled && b.started && !b.destroyed) Call(b, "FixedUpdate");
				Physics.Step(Time.fixedDeltaTime);
				Time.inFixedStep = false;
				RunCoroutines(2);
			}
			MouseMessages();
			foreach (MonoBehaviour b in Behaviours()) if (b.m_Enabled && b.started && !b.destroyed) Call(b, "Update");
			foreach (GameObject go in SceneObjects())
				if (go.activeInHierarchy) foreach (Component c in go.components.ToArray()) if (!(c is MonoBehaviour)) c.EngineUpdate();
			RunCoroutines(0);
			RunInvokes();
			foreach (MonoBehaviour b in Behaviours()) if (b.m_Enabled && b.started && !b.destroyed) Call(b, "LateUpdate");
			GUI.RunPasses(Behaviours().Where(b => b.m_Enabled && b.started && FindMethod(b.GetType(), "OnGUI") != null).ToArray());
			RunCoroutines(1);
			EndFrame();
		}
		// OnMouseEnter/Over/Exit/Down/Drag/Up, picked against collider bounds from the main camera
		static Collider hovered, pressed;
		static void MouseMessages()
		{
			Camera cam = Camera.main;
			Collider hit = null;
			if (cam != null)
			{
				Ray ray = cam.ScreenPointToRay(Input.mousePosition);
				float best = float.MaxValue;
				foreach (Collider c in Physics.ActiveColliders())
				{
					RaycastHit h;
					if (c.gameObject.layer != 2 && Physics.RaycastCollider(c, ray, float.PositiveInfinity, out h) && h.distance < best) { best = h.distance; hit = c; }
				}
			}
			if (hovered != hit)
			{
				if (hovered) Send(hovered.gameObject, "OnMouseExit", null);
				hovered = hit;
				if (hit) Send(hit.gameObject, "OnMouseEnter", null);
			}
			if (hit) Send(hit.gameObject, "OnMouseOver", null);
			if (Input.GetMouseButtonDown(0) && hit) { pressed = hit; Send(hit.gameObject, "OnMouseDown", null); }
			else if (Input.GetMouseButton(0) && pressed) Send(pressed.gameObject, "OnMouseDrag", null);
			if (Input.GetMouseButtonUp(0) && pressed)
			{
				Send(pressed.gameObject, "OnMouseUp", null);
				if (pressed == hit) Send(hit.gameObject, "OnMouseUpAsButton", null);
				pressed = null;
			}
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour b in Behaviours().ToArray())
			{
				if (b.started || !b.awoken || !b.m_Enabled || b.destroyed) continue;
				b.started = true;
				Call(b, "Start");
			}
		}
		static void EndFrame()
		{
			foreach (KeyValuePair<Object, float> d in destroyQueue.ToArray())
				if (d.Value <= Time.time) { destroyQueue.Remove(d); DestroyNow(d.Key); }
			Input.EndFrame();
			if (QuitRequested)
			{
				foreach (GameObject go in SceneObjects()) Send(go, "OnApplicationQuit", null);
				return;
			}
			if (pendingLevel != null) LoadScene(pendingLevel);
		}

		// ---- physics triggers (called by Physics.Step) ----
		internal static void UpdateTriggers(List<Collider> colliders)
		{
			HashSet<long> now = new HashSet<long>();
			Dictionary<long, KeyValuePair<Collider, Collider>> pairs = new Dictionary<long, KeyValuePair<Collider, Collider>>();
			foreach (Collider a in colliders)
			{
				if (!a.isTrigger) continue;
				Bounds ba = a.bounds;
				foreach (Collider b in colliders)
				{
					if (a == b || (b.isTrigger && b.GetInstanceID() < a.GetInstanceID())) continue;
					if (a.attachedRigidbody == null && b.attachedRigidbody == null) continue;
					if (!ba.Intersects(b.bounds)) continue;
					long key = ((long)Math.Min(a.GetInstanceID(), b.GetInstanceID()) << 32) | (uint)Math.Max(a.GetInstanceID(), b.GetInstanceID());
					now.Add(key);
					pairs[key] = new KeyValuePair<Collider, Collider>(a, b);
				}
			}
			foreach (KeyValuePair<long, KeyValuePair<Collider, Collider>> p in pairs)
				TriggerMessage(triggerPairs.Contains(p.Key) ? "OnTriggerStay" : "OnTriggerEnter", p.Value.Key, p.Value.Value);
			foreach (long key in triggerPairs.Except(now).ToArray())
			{
				Collider a = Collider.ById(key >> 32), b = Collider.ById((int)(key & 0xffffffff));
				if (a != null && b != null) TriggerMessage("OnTriggerExit", a, b);
			}
			triggerPairs = now;
		}
		static void TriggerMessage(string msg, Collider a, Collider b)
		{
			SendBoth(a, msg, b);
			if (a && b) SendBoth(b, msg, a);
		}
		static void SendBoth(Collider c, string msg, object arg)
		{
			if (!c) return;
			Send(c.gameObject, msg, arg);
			Rigidbody rb = c.attachedRigidbody;
			if (rb != null && rb.gameObject != c.gameObject) Send(rb.gameObject, msg, arg);
		}
		/// <summary>Sends a collision to both sides, as the physics engine would on contact (the stand-in has no contact detection: tests and the Launcher call this).</summary>
		public static void Collide(Collider a, Collider b, Vector3 point, Vector3 relativeVelocity, string message = "OnCollisionEnter")
		{
			SendBoth(a, message, new Collision(b, point, relativeVelocity));
			SendBoth(b, message, new Collision(a, point, -relativeVelocity));
		}

		// ---- Instantiate ----
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
			if (srcRoot == null) return CloneAsset(original);
			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject root = CloneTree(srcRoot, null, map);
			root.name = srcRoot.name + "(Clone)";
			foreach (KeyValuePair<object, object> kv in map.ToArray())
				if (kv.Key is Component && !(kv.Key is Transform)) CopyFields(kv.Key, kv.Value, map);
			if (position.HasValue) root.transform.position = position.Value;
			if (rotation.HasValue) root.transform.rotation = rotation.Value;
			if (!loading && root.activeSelf) Activate(root);
			return (Object)map[original];
		}
		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(src.name, true);
			objects.Add(go);
			map[src] = go;
			map[src.transform] = go.transform;
			go.tag = src.tag; go.layer = src.layer; go.activeSelfFlag = src.activeSelfFlag;
			go.transform.parentT = parent;
			if (parent != null) parent.children.Add(go.transform);
			go.transform.lpos = src.transform.lpos; go.transform.lrot = src.transform.lrot; go.transform.lscale = src.transform.lscale;
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.gameObject = go;
				go.components.Add(n);
				map[c] = n;
			}
			foreach (Transform t in src.transform.children) CloneTree(t.gameObject, go.transform, map);
			return go;
		}
		static Object CloneAsset(Object original)
		{
			if (original is Material) return new Material((Material)original) { m_Name = original.name + "(Clone)" };
			if (original is Mesh) { Mesh m = ((Mesh)original).Copy(); m.m_Name = original.name + "(Clone)"; return m; }
			Texture2D texture = original as Texture2D;
			Object copy = texture != null ? new Texture2D(texture.width, texture.height) : (Object)Activator.CreateInstance(original.GetType(), true);
			CopyFields(original, copy, new Dictionary<object, object>());
			if (texture != null) ((Texture2D)copy).SetPixels(texture.GetPixels());
			copy.name = original.name + "(Clone)";
			return copy;
		}
		static bool IsEngineType(Type t) { return t.Assembly == typeof(Object).Assembly; }
		internal static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			for (Type t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
			{
				bool engine = IsEngineType(t);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly) continue;
					if (!engine && !f.IsPublic && f.GetCustomAttribute(typeof(SerializeField)) == null) continue;
					if (!engine && !Serializable(f.FieldType)) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
				}
			}
		}
		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (t.IsValueType) return IsEngineType(t) || t.IsSerializable;
			return t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && !typeof(IEnumerable).IsAssignableFrom(t);
		}
		static object CopyValue(object v, Dictionary<object, object> map, int depth)
		{
			// Null values stay null in the copy, whereas Unity's serializer, which Instantiate
			// goes through, gives fields of serializable class types a fresh default instance.
			if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
			object mapped;
			if (v is Object) return map.TryGetValue(v, out mapped) ? mapped : v;
			if (depth > 8) return v;
			if (v is System.Array)
			{
				System.Array a = (System.Array)((System.Array)v).Clone();
				if (a.Rank == 1 && !a.GetType().GetElementType().IsPrimitive)
					for (int i = 0; i < a.Length; i++) a.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return a;
			}
			if (v is IList && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				IList l = (IList)Activator.CreateInstance(v.GetType());
				foreach (object o in (IList)v) l.Add(CopyValue(o, map, depth + 1));
				return l;
			}
			if (v.GetType().IsValueType) return v;
			if (!v.GetType().IsSerializable || IsEngineType(v.GetType())) return v;
			object copy = Activator.CreateInstance(v.GetType(), true);
			foreach (FieldInfo f in v.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				if (!f.IsNotSerialized && !f.IsInitOnly) f.SetValue(copy, CopyValue(f.GetValue(v), map, depth + 1));
			return copy;
		}
	}
}
