/*
 * Movie clip component using the baked objects manager, which Unity attaches automatically and
 * runs in edit mode.
 */
using UnityEngine;
using GAF.Objects;
using GAFInternal.Core;

namespace GAF.Core
{
    [AddComponentMenu("GAF/GAFBakedMovieClip")]
	[RequireComponent(typeof(GAFBakedObjectsManager))]
	[ExecuteInEditMode]
    public class GAFBakedMovieClip : GAFMovieClipInternal<GAFBakedObjectsManager>
    {
    }
}
