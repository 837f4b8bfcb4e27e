using UnityEngine;

namespace Games.Scene
{
    /// <summary>
    /// The loaded scene's shared objects: the main camera and the roots of the model-preview
    /// ("fake object") cameras.
    /// </summary>
    public partial class ActiveScene
    {
        public GameObject FakeObjRoot;
        public GameObject TeamFakeObjRoot;
        private Camera m_MainCamera;

        public Camera MainCamera
        {
            get
            {
                if (m_MainCamera == null) m_MainCamera = Camera.main;
                return m_MainCamera;
            }
        }

        public void Update() { }
        public void LateUpdate() { }
    }
}
