using UnityEngine;

namespace LorriFen.BullJhonson
{
	/// <summary>
	///  Script de control de movimiento en la paralaje 
	/// </summary>
    public class ParallaxController : MonoBehaviour
    {

        //privadass
        private const float FRONT_PLANE_SPEED = 0.3f;
        /// <summary>
        /// A negative speed makes this layer follow the camera instead of moving opposite to it.
        /// </summary>
        private const float BACK_PLANE_SPEED = -1f;

        private Transform _frontPlane;
        private Transform _backPlane;
        private Transform _camera;

        private bool _initialized = false;

        private Vector3 _planePosition;

        // metodos unity

        /// <summary>
        /// Inicializa las variables de instancia locales y enteras
        /// </summary>
        private void Awake()
        {
            // Child order is assumed: index 0 is the front plane and index 2 is the back plane.
            // Index 1 is never moved.
            _frontPlane = transform.GetChild(0);
            _backPlane = transform.GetChild(2);            
        }


        //PUBLIC METHODS ******************************************************************************

        public void initialize(Transform camera)
        {
            _camera = camera;
            _initialized = true;
        }


        //EVENT HANDLER METHODS ******************************************************************************

        /// <summary>
        /// Le da movimiento a las imagenes segun la velocidad del personaje
        /// </summary>
        private void LateUpdate()
        {
            // This needs initialize() to have set the camera first. With _camera still null, this
            // line throws on every frame.
            _backPlane.position = getPlanePosition(BACK_PLANE_SPEED);
            _frontPlane.position = getPlanePosition(FRONT_PLANE_SPEED);
        }



        // METODOS PRIVADOS 
        private Vector3 getPlanePosition(float speed)
        {
            // The plane follows the camera scaled by the negated speed, and y moves at a fifth of
            // that rate. For example, with the camera at (10, 5), the front plane (0.3) goes to
            // (-3, -0.3) and the back plane (-1) goes to (10, 1). z is pinned to 0 so the layers
            // keep their depth.
            _planePosition = _camera.position;
            _planePosition.x *= -speed;
            _planePosition.y *= -speed * 0.2f;
            _planePosition.z = 0f;
            return _planePosition;
        }        
        
    }
}
