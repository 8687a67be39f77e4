using UnityEngine;
using UnityEngine.Rendering;
using GAFInternal.Objects;

namespace GAF.Objects
{
    /// <summary>
    /// Class which displays frame data of the GAF MovieClip.
    /// </summary>
    [ExecuteInEditMode]
    [DisallowMultipleComponent]
    [AddComponentMenu("")] //disallow add from menu
    public class GAFObject : GAFObjectInternal
    {
		/// <summary>
		/// Probes and shadows are turned off on every reload, before the base reload rebuilds the
		/// object.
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
