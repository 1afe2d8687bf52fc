/*
 * Calls Load on the assigned LevelLoader when the Button on the same GameObject is clicked.
 * OnDisable removes every listener that any script added to that button, not only this one.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MS.UI
{
    public class LoadLevelButton : MonoBehaviour
    {
        [SerializeField]
        private LevelLoader level;

        Button button;

        private void Awake()
        {
            button = GetComponent<Button>();
        }

        private void OnEnable()
        {
            button.onClick.AddListener(LoadLevel);
        }

        private void OnDisable()
        {
            button.onClick.RemoveAllListeners();
        }

        public void LoadLevel()
        {
            level.Load();
        }
    }
}
