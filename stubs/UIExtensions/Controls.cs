// Stand-in for UI Extensions' UI_Knob, ComboBox, AutoCompleteComboBox and DropDownList: they keep the value or options set; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.UI.Extensions
{
    public class UI_Knob : Selectable
    {
        public float KnobValue;
        /// <summary>Whole turns (loops) are not modelled: the value is kept as given.</summary>
        public void SetKnobValue(float value, int loops = 0) => KnobValue = value;
    }

    public class ComboBox : MonoBehaviour
    {
        public List<string> AvailableOptions = new List<string>();
        public void SetAvailableOptions(string[] newOptions) => AvailableOptions = new List<string>(newOptions);
    }

    public class AutoCompleteComboBox : MonoBehaviour
    {
        public List<string> AvailableOptions = new List<string>();
        public void SetAvailableOptions(string[] newOptions) => AvailableOptions = new List<string>(newOptions);
    }

    public class DropDownList : MonoBehaviour
    {
        public List<string> Items = new List<string>();
        public void RefreshItems(params string[] list) => Items = new List<string>(list);
    }
}
