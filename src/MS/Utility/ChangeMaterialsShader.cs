/*
 * In the editor, puts the chosen shader on every material of every renderer under this object each
 * time the component is validated.
 */
using UnityEngine;

namespace MS.Utility
{
    [HelpURL("")]
    public class ChangeMaterialsShader : MonoBehaviour
    {
        [SerializeField]
        Shader shader;

        /// <summary>
        /// Filled on first use and kept, so renderers added under the object later are not changed.
        /// </summary>
        Renderer[] _renderers;
        Renderer[] Renderers 
        { 
            get 
            {
                if(_renderers == null)
                {
                    _renderers = GetComponentsInChildren<Renderer>();
                }
                return _renderers; 
            }
            set { _renderers = value; }
        }



        private void OnValidate()
        {
            ChangeShader();
        }

        void ChangeShader()
        {
            if(shader == null)
            {
                return;
            }

            foreach (Renderer rend in Renderers)
            {
                // sharedMaterials edits the material assets themselves, so every other object
                // using them changes too.
                foreach (Material mat in rend.sharedMaterials)
                {
                    mat.shader = shader;
                }
            }
        }
    }
}
