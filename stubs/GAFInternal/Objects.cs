// Plain stand-in of the animation plug-in's closed core (GAFInternal), written for this project from
// its callers: the objects a clip is drawn with, and the asset types. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace GAFInternal.Objects
{
	/// <summary>What a clip asks of its manager: reload, show a frame, clear.</summary>
	public abstract class GAFObjectsManagerBase : MonoBehaviour
	{
		public Renderer cachedRenderer { get { return GetComponent<Renderer>() ?? gameObject.AddComponent<Renderer>(); } }
		public virtual void reload() { }
		public virtual void deepClear() { }
		internal virtual void showFrame(uint frame) { }
	}

	/// <summary>Draws the clip's frames; here it keeps its renderer and the reloads.</summary>
	public class GAFObjectInternal : MonoBehaviour
	{
		public Renderer cachedRenderer { get { return GetComponent<Renderer>() ?? gameObject.AddComponent<Renderer>(); } }
		public virtual void reload() { }
	}

	public class GAFObjectsManagerInternal<T> : GAFObjectsManagerBase where T : GAFObjectInternal
	{
		protected T m_Object;

		/// <summary>Reloads the object the clip is drawn with, creating it on the first reload.</summary>
		public override void reload()
		{
			if (m_Object == null)
			{
				var holder = new GameObject(name + " object");
				holder.transform.SetParent(transform, false);
				m_Object = holder.AddComponent<T>();
			}
			m_Object.reload();
		}
	}

	public class GAFBakedObjectsManagerInternal<T> : GAFObjectsManagerBase where T : GAFBakedObject
	{
		protected List<T> m_BakedObjects = new List<T>();

		/// <summary>Makes the baked object on the first reload, each with its controller on an object of its own.</summary>
		public override void reload()
		{
			if (m_BakedObjects.Count > 0) return;
			var baked = (T)Activator.CreateInstance(typeof(T));
			baked.attach(transform, name + " baked 1");
			m_BakedObjects.Add(baked);
			showFrame(1);
		}

		internal override void showFrame(uint frame)
		{
			foreach (T baked in m_BakedObjects) baked.showFrame(frame);
		}

		public override void deepClear() { m_BakedObjects.Clear(); }
	}

	/// <summary>One baked part of the clip: a mesh for each frame, handed to its controller when the frame changes.</summary>
	public class GAFBakedObject
	{
		readonly Dictionary<uint, Mesh> meshes = new Dictionary<uint, Mesh>();
		readonly Material material = new Material("baked");
		Component controller;

		internal void attach(Transform parent, string objectName)
		{
			Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType("GAF.Objects.GAFBakedObjectController")).FirstOrDefault(t => t != null);
			var holder = new GameObject(objectName);
			holder.transform.SetParent(parent, false);
			controller = holder.AddComponent(type);
			type.GetMethod("init").Invoke(controller, new object[] { this });
		}

		internal void showFrame(uint frame)
		{
			if (controller == null) return;
			if (!meshes.TryGetValue(frame, out Mesh mesh)) meshes[frame] = mesh = new Mesh { name = "frame " + frame };
			controller.GetType().GetMethod("updateToState").Invoke(controller, new object[] { mesh, material });
		}

		public void removeController()
		{
			if (controller != null) UnityEngine.Object.Destroy(controller);
			controller = null;
		}
	}
}

namespace GAFInternal.Assets
{
	public class GAFAnimationAssetInternal : UnityEngine.Object { }
	public class GAFTexturesResourceInternal : UnityEngine.Object { }
}
