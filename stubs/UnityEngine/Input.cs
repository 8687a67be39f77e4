// Plain stand-in of the game engine (UnityEngine), written for this project: input answered from
// the state the host sets each frame, scene loading, Resources and the stand-ins of the sound
// device, the video player and the renderer (they draw and play nothing, they say what they would).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum KeyCode { None, Return, U, O }

	public static class Input
	{
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();

		/// <summary>The host presses or releases a button ("button NAME"), a key ("key NAME") or a mouse button ("mouse N").</summary>
		public static void Set(string control, bool pressed)
		{
			if (pressed == held.Contains(control)) return;
			if (pressed) { held.Add(control); down.Add(control); }
			else { held.Remove(control); up.Add(control); }
		}
		public static void SetAxis(string name, float value) { axes[name] = value; }
		internal static void EndFrame() { down.Clear(); up.Clear(); }
		internal static void Clear() { axes.Clear(); held.Clear(); EndFrame(); }

		public static float GetAxis(string name) { return axes.TryGetValue(name, out float v) ? v : 0; }
		public static bool GetButton(string name) { return held.Contains("button " + name); }
		public static bool GetButtonDown(string name) { return down.Contains("button " + name); }
		public static bool GetButtonUp(string name) { return up.Contains("button " + name); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains("key " + key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains("key " + key); }
		public static bool GetMouseButtonUp(int button) { return up.Contains("mouse " + button); }
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		/// <summary>The named scene replaces the loaded one at the end of this frame.</summary>
		public static void LoadLevel(string name) { Scene.pendingLoad = name; }
		/// <summary>The named scene is switched to at the end of the first frame where allowSceneActivation is true.</summary>
		public static AsyncOperation LoadLevelAsync(string name)
		{
			return Scene.pendingAsync = new AsyncOperation { sceneName = name };
		}
	}

	public static class Resources
	{
		/// <summary>An asset the host registered under the path, else a text file under the build's Resources folder, else null.</summary>
		public static Object Load(string path)
		{
			Object asset = Scene.LoadAsset(path);
			if (asset != null) return asset;
			foreach (string ext in new[] { ".xml", ".txt", ".json", ".bytes" })
			{
				string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
				if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
			}
			return null;
		}
		public static T Load<T>(string path) where T : Object { return Load(path) as T; }
	}

	public class TextAsset : Object
	{
		public string text { get; private set; }
		public TextAsset(string text) { this.text = text; }
	}

	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	/// <summary>Stand-in of the sound device: it prints what it would play.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1;
		public void Play() { PlayOneShot(clip); }
		public void PlayOneShot(AudioClip shot) { Debug.Log("audio " + name + " " + (shot == null ? "(none)" : shot.name)); }
	}

	/// <summary>Stand-in of the video player: a movie of a set length in game time.</summary>
	public class MovieTexture : Object
	{
		public float duration;
		float end = -1;
		bool told;
		public MovieTexture(string name, float duration) { this.name = name; this.duration = duration; }
		public void Play() { end = Time.time + duration; told = false; Debug.Log("movie " + name + " plays"); }
		public bool isPlaying
		{
			get
			{
				bool playing = end >= 0 && Time.time < end;
				if (!playing && end >= 0 && !told) { told = true; Debug.Log("movie " + name + " ends"); }
				return playing;
			}
		}
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public float aspect = 16f / 9;
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Material(Material source) { name = source.name; color = source.color; }
		public Material(string name) { this.name = name; }
	}

	/// <summary>Stand-in of the renderer: it keeps its settings and draws nothing.</summary>
	public class Renderer : Component
	{
		Material _material;
		bool own;
		public Material sharedMaterial { get { return _material; } set { _material = value; own = false; } }
		/// <summary>Gives this renderer its own copy of its material on first use.</summary>
		public Material material
		{
			get
			{
				if (!own) { _material = _material == null ? new Material(name) : new Material(_material); own = true; }
				return _material;
			}
			set { _material = value; own = true; }
		}
		public bool useLightProbes = true;
		public Rendering.ReflectionProbeUsage reflectionProbeUsage = Rendering.ReflectionProbeUsage.BlendProbes;
		public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
		public bool receiveShadows = true;
	}

	public class Mesh : Object { }

	public class MeshCollider : Component
	{
		public Mesh sharedMesh;
	}

	public class Animator : Behaviour { }
}

namespace UnityEngine.Rendering
{
	public enum ReflectionProbeUsage { Off, BlendProbes, Simple }
	public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}
