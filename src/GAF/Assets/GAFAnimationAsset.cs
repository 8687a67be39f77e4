using System;

namespace GAF.Assets
{
    /// <summary>
    /// Animation asset is a scene animation file that was exported as .gaf.bytes.
    /// Can be easily added to prefab<>.
    /// </summary>
    [Serializable]
    public class GAFAnimationAsset : GAFInternal.Assets.GAFAnimationAssetInternal
	{
	}
}
