/*
 * A MonoBehaviour that exposes a public Player field; its Start method does nothing.
 */
using UnityEngine;

namespace LorriFen.BullJhonson
{
    //Tutorial
    public class Tutorial : MonoBehaviour
    {
        public Player _player;
        void Start()
        {     
        }


    }
}
