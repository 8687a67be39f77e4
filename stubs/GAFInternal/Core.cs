// Plain stand-in of the animation plug-in's closed core (GAFInternal), written for this project from
// its callers. It is a renderer's stand-in: it draws nothing, it keeps a clip's frames and says
// what it shows.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GAFInternal.Objects;

namespace GAFInternal.Core
{
	public enum GAFWrapMode { Once, Loop }

	public interface IGAFMovieClip
	{
		void removeAllTriggers();
	}

	/// <summary>The clip's settings the scripts touch, kept for the clip.</summary>
	[Serializable]
	public class GAFAnimationPlayerSettings
	{
		public Color animationColorMultiplier = Color.white;
		public Vector4 animationColorOffset;
		public bool hasIndividualMaterial;
		public int spriteLayerValue;
	}

	/// <summary>A clip: its frame count, wrap mode and frame rate are set where it is made.</summary>
	public class GAFMovieClipInternal<TManager> : MonoBehaviour, IGAFMovieClip where TManager : Component
	{
		public bool playAutomatically;
		public uint framesCount = 1;
		public GAFWrapMode wrapMode = GAFWrapMode.Loop;
		public float frameRate = 30;
		public GAFAnimationPlayerSettings settings = new GAFAnimationPlayerSettings();

		uint _frame = 1;
		float _elapsed;
		bool _playing;
		readonly List<KeyValuePair<uint, Action<IGAFMovieClip>>> _triggers = new List<KeyValuePair<uint, Action<IGAFMovieClip>>>();

		public uint currentFrameNumber { get { return _frame; } }
		public uint getFramesCount() { return framesCount; }
		public GAFWrapMode getAnimationWrapMode() { return wrapMode; }

		/// <summary>The clip's manager is reloaded when the clip starts.</summary>
		void Start()
		{
			if (GetComponent<TManager>() is GAFObjectsManagerBase m) m.reload();
			if (playAutomatically) play();
		}

		/// <summary>Plays on from the current frame.</summary>
		public void play()
		{
			_playing = true;
			Debug.Log("clip " + name + " plays");
		}

		/// <summary>Halts the clip and puts it back on frame 1.</summary>
		public void stop()
		{
			_playing = false;
			_frame = 1;
			_elapsed = 0;
			changed();
		}

		public void addTrigger(Action<IGAFMovieClip> callback, uint frame) { _triggers.Add(new KeyValuePair<uint, Action<IGAFMovieClip>>(frame, callback)); }
		public void removeAllTriggers() { _triggers.Clear(); }

		void Update()
		{
			if (!_playing) return;
			_elapsed += Time.deltaTime * frameRate;
			while (_playing && _elapsed >= 1)
			{
				_elapsed -= 1;
				if (_frame < framesCount) _frame++;
				else if (wrapMode == GAFWrapMode.Loop) _frame = 1;
				changed();
				foreach (var trigger in _triggers.Where(t => t.Key == _frame).ToArray()) trigger.Value(this);
				if (_frame == framesCount && wrapMode == GAFWrapMode.Once)
				{
					_playing = false;
					Debug.Log("clip " + name + " ends");
				}
			}
		}

		void changed()
		{
			if (GetComponent<TManager>() is GAFObjectsManagerBase m) m.showFrame(_frame);
		}

		void OnDestroy()
		{
			if (GetComponent<TManager>() is GAFObjectsManagerBase m) m.deepClear();
		}
	}
}
