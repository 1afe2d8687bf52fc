// Stand-in for TextMesh Pro's TMP_Text, TextMeshProUGUI and TMP_InputField: text state and events only; nothing is drawn.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] string m_text = "";
        public virtual string text { get => m_text; set => m_text = value; }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : Selectable
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [SerializeField] string m_Text = "";
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
        public string text { get => m_Text; set => m_Text = value ?? ""; }
        public SubmitEvent onEndEdit => m_OnEndEdit;

        /// <summary>Stand-in host method: a user types text into the field and leaves it; onEndEdit gets the text.</summary>
        public bool Type(string text)
        {
            if (!Usable) return false;
            this.text = text;
            m_OnEndEdit.Invoke(m_Text);
            return true;
        }
    }
}
