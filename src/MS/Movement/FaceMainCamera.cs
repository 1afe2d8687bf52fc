/*
 * Turns the object toward the main camera on each update. With invert set it copies the camera's
 * rotation, so it faces the same way the camera looks; otherwise LookAt points its forward axis at
 * the camera's position.
 */
using UnityEngine;
using MS.Manager;


namespace MS.Movement
{
    [HelpURL("https://www.youtube.com/watch?v=eZ0eFiNs9H4")]
    public class FaceMainCamera : ManagedUpdateBehaviour
    {
        public bool invert;

        private Camera _camera;
        /// <summary>
        /// Caches Camera.main and looks it up again once the cached camera is destroyed.
        /// </summary>
        private Camera Camera {
            get {
                if (_camera == null)
                {
                    _camera = Camera.main;
                }

                return _camera;
            }
            set
            {
                this._camera = value;
            }
        }

        private void OnValidate()
        {
            update = true;
            lateUpdate = false;
            fixedUpdate = false;
        }
        public override void ManagedUpdate()
        {
            base.ManagedUpdate();

            if (invert)
            {
                transform.rotation = Camera.transform.rotation;
                return;
            }

            transform.LookAt(Camera.transform);
        }
    }
}
