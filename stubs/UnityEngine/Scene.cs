// Plain stand-in of the game engine (UnityEngine), written for this project: the loaded scene, the
// assets the host registers and the frame loop the host runs. The host plays the engine's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>The engine's side that the host drives: scenes, assets, the frame step and the frames.</summary>
	public static class Scene
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<string, Func<Object>> assetMakers = new Dictionary<string, Func<Object>>();
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		static readonly List<Object> toDestroy = new List<Object>();
		internal static bool buildingAsset, buildingScene, endOfFrame;
		internal static string pendingLoad;
		internal static AsyncOperation pendingAsync;
		internal static int frame { get; private set; }

		/// <summary>Registers a scene: the code that creates its objects when it is loaded.</summary>
		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		/// <summary>Registers an asset (prefab, material) under its Resources path; it is made on its first load.</summary>
		public static void RegisterAsset(string path, Func<Object> make) { assetMakers[path] = make; assets.Remove(path); }

		internal static Object LoadAsset(string path)
		{
			if (assets.TryGetValue(path, out Object asset)) return asset;
			if (!assetMakers.TryGetValue(path, out Func<Object> make)) return null;
			buildingAsset = true;
			try { return assets[path] = make(); }
			finally { buildingAsset = false; }
		}

		/// <summary>Destroys the loaded scene and clears every scene, asset and clock, as a new start of the engine.</summary>
		public static void Reset(float frameStep)
		{
			Unload();
			scenes.Clear(); assetMakers.Clear(); assets.Clear(); toDestroy.Clear();
			pendingLoad = null; pendingAsync = null; frame = 0;
			Time.Reset(frameStep);
			Input.Clear();
			Physics2D.ClearLayers();
			Random.InitState(0);
			Application.loadedLevelName = "";
		}

		/// <summary>Destroys the loaded scene and builds the named one, waking its objects.</summary>
		public static void Load(string name)
		{
			Unload();
			if (!scenes.TryGetValue(name, out Action build)) throw new UnityException("Scene '" + name + "' is not registered");
			Application.loadedLevelName = name;
			Debug.Log("scene " + name);
			buildingScene = true;
			try { build(); }
			finally { buildingScene = false; }
			foreach (GameObject g in objects.ToArray()) if (g.activeInHierarchy) WakeObject(g);
		}

		static void Unload()
		{
			foreach (GameObject g in objects.ToArray()) Run(() => DestroyNow(g));
			objects.Clear();
			Physics2D.Clear();
		}

		internal static void Add(GameObject g) { if (!g.isAsset) objects.Add(g); }

		internal static IEnumerable<GameObject> Tree(GameObject root)
		{
			yield return root;
			foreach (Transform child in root.transform.children.ToArray())
				foreach (GameObject g in Tree(child.gameObject)) yield return g;
		}

		static bool Live(GameObject g) { return !g.isAsset && !buildingScene && !g.destroyed; }

		internal static void Wake(Component c)
		{
			if (Live(c.gameObject) && c.gameObject.activeInHierarchy) WakeComponent(c);
		}

		static void WakeComponent(Component c)
		{
			if (!(c is Behaviour b) || b.awoken) return;
			b.awoken = true;
			Messages.Call(c, "Awake");
			if (b.enabled && c.gameObject.activeInHierarchy) Messages.Call(c, "OnEnable");
		}

		static void WakeObject(GameObject g) { foreach (Component c in g.components.ToArray()) WakeComponent(c); }

		internal static void ActiveChanged(GameObject root, bool active)
		{
			if (!Live(root)) return;
			foreach (GameObject g in Tree(root).ToArray())
			{
				if (g != root && !g.activeSelf) continue;
				foreach (Component c in g.components.ToArray())
				{
					if (!(c is Behaviour b)) continue;
					if (active && !b.awoken) WakeComponent(c);
					else if (b.awoken && b.enabled) Messages.Call(c, active ? "OnEnable" : "OnDisable");
					if (!active && c is MonoBehaviour mb) mb.StopAllCoroutines();
				}
			}
		}

		internal static void Destroy(Object obj) { if (obj != null && !toDestroy.Contains(obj)) toDestroy.Add(obj); }

		static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject g)
			{
				foreach (GameObject child in Tree(g).Reverse().ToArray())
				{
					foreach (Component c in child.components.ToArray().Reverse()) DestroyNow(c);
					child.destroyed = true;
					objects.Remove(child);
				}
				g.transform.SetParent(null, false);
			}
			else if (obj is Component c)
			{
				if (c is Behaviour b && b.awoken)
				{
					if (b.enabled && c.gameObject.activeInHierarchy) Messages.Call(c, "OnDisable");
					Messages.Call(c, "OnDestroy");
				}
				if (c is MonoBehaviour mb) mb.StopAllCoroutines();
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		static IEnumerable<MonoBehaviour> Running()
		{
			return objects.ToArray().Where(g => !g.destroyed && g.activeInHierarchy)
				.SelectMany(g => g.components.OfType<MonoBehaviour>().ToArray())
				.Where(b => b.enabled && !b.destroyed && b.awoken);
		}

		/// <summary>Runs one engine call on a script the way the engine does: an exception is logged and the frame goes on.</summary>
		static void Run(Action call)
		{
			try { call(); }
			catch (Exception e) { Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace.Split('\n')[0]); }
		}

		/// <summary>One frame: physics, Start and Update, due Invoke calls, coroutines, LateUpdate, end of frame.</summary>
		public static void Step()
		{
			frame++;
			Time.Advance();
			// Physics moves once per frame by Time.deltaTime, and no FixedUpdate message is ever
			// sent, unlike Unity, which steps physics and calls FixedUpdate on a fixed timestep.
			Run(Physics2D.Step);
			foreach (MonoBehaviour b in Running().ToArray())
				if (!b.started && Live(b.gameObject)) { b.started = true; Run(() => Messages.Call(b, "Start")); }
			foreach (MonoBehaviour b in Running().ToArray()) if (b.started && Live(b.gameObject)) Run(() => Messages.Call(b, "Update"));
			foreach (GameObject g in objects.ToArray())
				foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToArray())
					foreach (var call in b.invokes.Where(i => i.Value <= Time.time).ToArray())
					{
						b.invokes.Remove(call);
						if (Live(b.gameObject)) Run(() => Messages.Call(b, call.Key));
					}
			Resume(false);
			foreach (MonoBehaviour b in Running().ToArray()) if (b.started && Live(b.gameObject)) Run(() => Messages.Call(b, "LateUpdate"));
			Resume(true);
			foreach (Object o in toDestroy.ToArray()) DestroyNow(o);
			toDestroy.Clear();
			Input.EndFrame();
			if (pendingAsync != null && pendingAsync.allowSceneActivation) { pendingLoad = pendingAsync.sceneName; pendingAsync.isDone = true; pendingAsync = null; }
			if (pendingLoad != null) { string name = pendingLoad; pendingLoad = null; Load(name); }
		}

		static void Resume(bool end)
		{
			endOfFrame = end;
			foreach (GameObject g in objects.ToArray())
				foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToArray())
				{
					foreach (Routine r in b.routines.ToArray())
						if (!r.done && Live(g) && r.Ready(endOfFrame)) Run(r.Step);
					b.routines.RemoveAll(r => r.done);
				}
			endOfFrame = false;
		}

		/// <summary>Clones an object's tree into the scene: components with their serialized fields, references inside the tree pointed at the clone.</summary>
		internal static GameObject Clone(GameObject source)
		{
			var map = new Dictionary<Object, Object>();
			bool wasBuilding = buildingScene;
			buildingScene = true;
			GameObject root;
			try
			{
				root = CloneTree(source, null, map);
				foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToArray()) CopyFields(pair.Key, pair.Value, map);
			}
			finally { buildingScene = wasBuilding; }
			root.transform.localPosition = source.transform.position;
			if (!buildingScene) foreach (GameObject g in Tree(root).ToArray()) if (g.activeInHierarchy) WakeObject(g);
			return root;
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var g = new GameObject(source.name + (parent == null ? "(Clone)" : ""), source.transform.GetType()) { tag = source.tag, layer = source.layer };
			g.SetActive(source.activeSelf);
			map[source] = g;
			map[source.transform] = g.transform;
			g.transform.SetParent(parent, false);
			g.transform.localPosition = source.transform.localPosition;
			g.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components.Where(c => !(c is Transform))) map[c] = g.Attach(c.GetType());
			foreach (Transform child in source.transform.children) CloneTree(child.gameObject, g.transform, map);
			return g;
		}

		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Only Object references, value types, strings, arrays and generic lists are
					// copied. A field that holds a plain class instance stays at the clone's
					// constructor value, and array elements of such classes are shared rather than
					// copied, while Unity copies serializable class fields by value.
					if (f.IsNotSerialized || !(engine || f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
					object v = f.GetValue(from);
					if (v is Object o) f.SetValue(to, map.TryGetValue(o, out Object m) ? m : o);
					else if (v == null || f.FieldType.IsValueType || v is string) f.SetValue(to, v);
					else if (v is Array a)
					{
						var copy = (Array)a.Clone();
						for (int i = 0; i < copy.Length; i++) if (copy.GetValue(i) is Object e && map.TryGetValue(e, out Object me)) copy.SetValue(me, i);
						f.SetValue(to, copy);
					}
					else if (v is IList list && f.FieldType.IsGenericType)
					{
						var copy = (IList)Activator.CreateInstance(f.FieldType);
						foreach (object e in list) copy.Add(e is Object eo && map.TryGetValue(eo, out Object me) ? me : e);
						f.SetValue(to, copy);
					}
				}
			}
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	/// <summary>A running coroutine: a stack of enumerators and what the top one waits for.</summary>
	internal class Routine
	{
		public MonoBehaviour owner;
		public string name;
		public bool done;
		public readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		public readonly Coroutine handle = new Coroutine();
		object wait;
		int frame;
		float until;

		public Routine() { handle.routine = this; }

		public bool Ready(bool endOfFrame)
		{
			if (owner.destroyed || !owner.gameObject.activeInHierarchy) { done = true; return false; }
			if (wait is WaitForEndOfFrame) return endOfFrame && !(frame == Scene.frame && yieldedAtEnd);
			if (endOfFrame) return false;
			if (wait is WaitForSeconds) return Time.time >= until;
			if (wait is Coroutine c) return c.routine.done;
			if (wait is AsyncOperation a) return a.isDone;
			return Scene.frame > frame;
		}

		bool yieldedAtEnd;

		public void Step()
		{
			yieldedAtEnd = Scene.endOfFrame;
			while (stack.Count > 0)
			{
				IEnumerator top = stack.Peek();
				if (!top.MoveNext()) { stack.Pop(); continue; }
				wait = top.Current;
				frame = Scene.frame;
				if (wait is IEnumerator nested) { stack.Push(nested); continue; }
				if (wait is WaitForSeconds w) until = Time.time + w.seconds;
				return;
			}
			done = true;
		}
	}

	public class YieldInstruction { }
	public class Coroutine : YieldInstruction { internal Routine routine; }
	public class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal string sceneName;
		public bool allowSceneActivation { get; set; } = true;
		public bool isDone { get; internal set; }
	}
}
