using UnityEngine;
using UnityEngine.UI;
namespace MS.Utility
{
    [HelpURL("")]
    public class UiButtonFunction : MonoBehaviour
    {
        public Button Button { get; private set; }

        public virtual void Awake()
        {
            Button = GetComponent<Button>();
        }

        /// <summary>
        /// Listener is added on every enable and removed on disable; ones added elsewhere stay.
        /// </summary>
        public virtual void OnEnable()
        {
            Button.onClick.AddListener(OnClick);
        }

        public virtual void OnClick()
        {

        }
        public virtual void OnDisable()
        {
            Button.onClick.RemoveListener(OnClick);
        }
    }
}
