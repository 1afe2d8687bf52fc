/*
 * On Awake, moves this object to the scene root while keeping its world position.
 */
using UnityEngine;

namespace MS.Utility
{
    [HelpURL("")]
    public class ClearParent : MonoBehaviour
    {
        private void Awake()
        {
            transform.SetParent(null);
        }
    }
}
