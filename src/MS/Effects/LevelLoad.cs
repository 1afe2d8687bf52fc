/*
 * Exposes LoadLevel, which calls Load on the LevelLoader assigned in the inspector.
 */
using UnityEngine;

namespace MS.Effects
{
    [HelpURL("https://www.youtube.com/watch?v=eZ0eFiNs9H4")]
    public class LevelLoad : MonoBehaviour
    {
        [SerializeField]
        LevelLoader level;

        public void LoadLevel()
        {
            level.Load();
        }
    }
}
