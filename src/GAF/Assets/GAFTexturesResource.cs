using System;

namespace GAF.Assets
{
    /// <summary>
    /// Animation asset is a textures atlases files.
    /// </summary>
    [Serializable]
    public class GAFTexturesResource : GAFInternal.Assets.GAFTexturesResourceInternal
    {
    }
}
