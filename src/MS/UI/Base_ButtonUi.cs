/*
 * Base class that connects the overridable OnClick to the Button on the same GameObject while
 * enabled. The listener is added in OnEnable and removed in OnDisable, so subclasses that override
 * either method should call the base version.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MS.UI
{
    [HelpURL("")]
    public class Base_ButtonUi : MonoBehaviour
    {
        private Button _button;

        private Button Button { get { if (_button == null) _button = GetComponent<Button>(); return _button; } set => _button = value; }

        protected virtual void OnEnable()
        {
            Button.onClick.AddListener(OnClick);
        }

        protected virtual void OnClick()
        {
        }

        protected virtual void OnDisable()
        {
            Button.onClick.RemoveListener(OnClick);
        }
    }
}
