/*
 * Reads and writes the text of the Text component on the same object through TextDisplayed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MS.Utility
{
    [HelpURL("")]
    public class TextDisplay : MonoBehaviour
    {
        Text _text;
        Text Text 
        { 
            get 
            { 
                if(_text == null)
                {
                    _text = GetComponent<Text>();
                }
                return _text; 
            } 
            set { _text = value; }
        }
        public string TextDisplayed 
        { 
            get 
            { 
                return Text.text;
            }
            set 
            { 
                Text.text = value;
            }
        }


        protected virtual void Awake()
        {
            // Self-assignment runs the lazy GetComponent lookup in Awake; subclasses that override
            // Awake keep this only by calling the base.
            Text = Text;
        }


    }
}
