/*
 * Component whose only member is an empty LateUpdate callback.
 */
using UnityEngine;

namespace MS.Test
{
    [HelpURL("")]
    public class TestLateUpdate : MonoBehaviour
    {
        private void LateUpdate()
        {

        }
    }
}
