/*
 * Shows a single text message in the Text on the panel's first child, which is looked up on first
 * access and then cached.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MessagePanel : SingletonBehaviourUI<MessagePanel>
{
    private Text _messageTxt = null;
    public Text MessageTxt
    {
        get
        {
            if (_messageTxt == null)
                _messageTxt = transform.GetChild(0).GetComponent<Text>();

            return _messageTxt;
        }
    }
    protected override void Awake()
    {
        base.Awake();
    }

    public void ShowMessage(string textToShow)
    {
        MessageTxt.text = textToShow;
    }
}
