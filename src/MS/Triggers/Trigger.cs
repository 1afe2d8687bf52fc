/*
 * Base class for trigger zones that decide which objects may set them off. An object passes if it
 * is listed in triggerObjects or if its tag matches an entry in triggerTags. IsIgnore is a
 * separate check against ignoreTags that subclasses call themselves; CanTrigger does not consult
 * it.
 */
using MS.Utility;
using Sirenix.OdinInspector;

using UnityEngine;

namespace MS.Triggers
{
    public class Trigger : SerializedMonoBehaviour
    {
        public GameObject[] triggerObjects;
        public TagPicker[] triggerTags;
        public TagPicker[] ignoreTags;
        /// <summary>
        /// Translucent green; nothing in this class draws it.
        /// </summary>
        public Color triggerGizmoColor = new Color(0, 1, 0, 0.35f);

        public bool CanTrigger(GameObject gameObject)
        {
            // Check if the object is in the list of allowed objects
            for (int i = 0; i < triggerObjects.Length; i++)
            {
                if (triggerObjects[i] == gameObject)
                {
                    return true;
                }
            }

            // Or if it has the valid tag
            for (int i = 0; i < triggerTags.Length; i++)
            {
                if (triggerTags[i].tag == gameObject.tag)
                {
                    return true;
                }
            }

            return false;
        }

        public bool IsIgnore(string tag)
        {
            for (int i = 0; i < ignoreTags.Length; i++)
            {
                if (ignoreTags[i].tag == tag)
                    return true;
            }

            return false;
        }
    }
}
