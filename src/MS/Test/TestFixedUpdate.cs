/*
 * Component whose only member is an empty FixedUpdate callback.
 */
using UnityEngine;

namespace MS.Test
{
    [HelpURL("")]
    public class TestFixedUpdate : MonoBehaviour
    {
        private void FixedUpdate()
        {

        }
    }
}
