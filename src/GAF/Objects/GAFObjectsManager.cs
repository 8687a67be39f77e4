using System;
using UnityEngine;
using UnityEngine.Rendering;
using GAFInternal.Objects;

namespace GAF.Objects
{
	/// <summary>
	/// GAF Objects Manager extends GAF Objects Manager. Manager is the main
	/// working element that surveil and update all nested into the selected directory 
    /// instances of GAF Objects Manager.
	/// </summary>
	[Serializable]
	[ExecuteInEditMode]
	[AddComponentMenu("")] //disallow add from menu
	[DisallowMultipleComponent]
	public class GAFObjectsManager : GAFObjectsManagerInternal<GAFObject>
	{
		/// <summary>
		/// Same renderer setup as GAFObject: probes, reflections and shadows are switched off on
		/// every reload, before base.reload.
		/// </summary>
		public override void reload()
		{
			cachedRenderer.useLightProbes = false;
			cachedRenderer.reflectionProbeUsage = ReflectionProbeUsage.Off;
			cachedRenderer.shadowCastingMode = ShadowCastingMode.Off;
			cachedRenderer.receiveShadows = false;

			base.reload();
		}
	}
}
