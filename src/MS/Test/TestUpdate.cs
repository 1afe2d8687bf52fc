/*
 * Component whose only member is an empty Update callback.
 */
using UnityEngine;

namespace MS.Test
{
    [HelpURL("")]
    public class TestUpdate : MonoBehaviour
    {
        private void Update()
        {

        }
    }
}
