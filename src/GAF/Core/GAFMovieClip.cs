/*
 * Same movie clip component, but bound to the plain objects manager that Unity attaches
 * automatically.
 */
using UnityEngine;
using GAF.Objects;
using GAFInternal.Core;

namespace GAF.Core
{
	[AddComponentMenu("GAF/GAFMovieClip")]
	[RequireComponent(typeof(GAFObjectsManager))]
	[ExecuteInEditMode]
	public class GAFMovieClip : GAFMovieClipInternal<GAFObjectsManager>
    {
    }
}
