/*
 * Shows the knob's current value in a Text every frame and lets an input field set that value.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityEngine.SceneManagement;

public class KnobManagement : MonoBehaviour
{
    public Text KnobValue;
    public InputField SetKnobValue;
    public UI_Knob Knob;

    public void UpdateKnobValue()
    {
        // float.Parse throws on text that is not a number, including an empty field.
        Knob.SetKnobValue(float.Parse(SetKnobValue.text), 0);
    }

    void Update()
    {
        KnobValue.text = Knob.KnobValue.ToString();
    }
}
