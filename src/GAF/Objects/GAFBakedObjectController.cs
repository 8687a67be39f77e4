/*
 * Keeps a MeshCollider in step with one baked object: init stores the object, and updateToState
 * puts a new mesh on the collider.
 */
using System;
using UnityEngine;
using GAFInternal.Objects;

namespace GAF.Objects
{
    [Serializable]
    [ExecuteInEditMode]
    [RequireComponent(typeof(MeshCollider))]
    [DisallowMultipleComponent]
    [AddComponentMenu("")] //disallow add from menu
    public class GAFBakedObjectController : MonoBehaviour
    {
        private MeshCollider m_Collider;
        /// <summary>
        /// The MeshCollider is fetched on first access and then cached; RequireComponent makes sure
        /// one is present.
        /// </summary>
        private MeshCollider collider { get 
        {
            if(m_Collider == null)
                m_Collider = GetComponent<MeshCollider>();
            return m_Collider;
        } }

        public GAFBakedObject bakedObject { get; private set;}

        public void init(GAFBakedObject _Object)
        {
            bakedObject = _Object;
        }

        public void updateToState(Mesh _Mesh, Material _Material)
        {
            // Setting null first makes the collider take the mesh again, even when the same Mesh
            // instance is passed twice.
            collider.sharedMesh = null;
            collider.sharedMesh = _Mesh;
        }
    }
}
