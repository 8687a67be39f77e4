using System;
using UnityEngine;
using UnityEngine.Rendering;
using GAFInternal.Objects;

namespace GAF.Objects
{
	/// <summary>
	/// GAF Baked Objects Manager extends GAF Objects Manager. Manager is the
	/// main working element that surveil and update all nested into the selected directory
	/// instances of GAF Baked Object.
	/// </summary>
	[Serializable]
	[ExecuteInEditMode]
	[AddComponentMenu("")] //disallow add from menu
	[DisallowMultipleComponent]
	public class GAFBakedObjectsManager : GAFBakedObjectsManagerInternal<GAFBakedObject>
	{
		/// <summary>
		/// Probes and shadows are forced off before base.reload runs, so the rebuilt renderer never
		/// uses them.
		/// </summary>
		public override void reload() 
		{
			cachedRenderer.useLightProbes = false;
			cachedRenderer.reflectionProbeUsage = ReflectionProbeUsage.Off;
			cachedRenderer.shadowCastingMode = ShadowCastingMode.Off;
			cachedRenderer.receiveShadows = false;
			
			base.reload();
		}

		public override void deepClear()
		{
			// Controllers are removed from every baked object before base.deepClear clears the
			// rest.
			foreach(var bo in m_BakedObjects)
				bo.removeController();

			base.deepClear();
		}
	}
}
