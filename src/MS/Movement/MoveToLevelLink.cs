/*
 * Places the object at the position and rotation held by LevelLinkManager's current level link.
 * This happens in Awake when moveOnAwake is set, or whenever MoveToLink is called. With no link it
 * only logs a message.
 */
using UnityEngine;
using MS.Manager;

namespace MS.Movement
{
    [HelpURL("https://www.youtube.com/watch?v=eZ0eFiNs9H4")]
    public class MoveToLevelLink : MonoBehaviour
    {
        public bool moveOnAwake = true;

        private void Awake()
        {
            if (moveOnAwake)
            {
                MoveToLink();
            }
        }

        public void MoveToLink()
        {
            if (LevelLinkManager.Instance.LevelLink != null)
            {
                transform.position = LevelLinkManager.Instance.LevelLink.position;
                transform.rotation = LevelLinkManager.Instance.LevelLink.rotation;
                return;
            }

            Debug.Log("There is no level link to move to");
        }
    }
}
