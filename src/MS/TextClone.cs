/*
 * Mirrors the text of one source label, either a legacy UI Text or a TextMeshPro text, into one or
 * both target labels. The copy runs once when the component is enabled and again on each managed
 * update it receives. This keeps the targets matching the source while it changes.
 */
using MS.Manager;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MS
{
    [HelpURL(RSE.ExternalLinks.unityDocumentation + "TextClone")]
    public class TextClone : Manager.ManagedUpdateBehaviour
    {
        [SerializeField]
        private TMP_Text fromTmpText;
        [SerializeField]
        private Text fromText;
        [SerializeField]
        private TMP_Text toTmpText;
        [SerializeField]
        private Text toText;


        protected override void OnEnable()
        {
            base.OnEnable();
            
            this.Clone();
        }


        public override void ManagedUpdate()
        {
            base.ManagedUpdate();
            this.Clone();
        }


        /// <summary>
        /// The legacy Text source takes priority: the TextMeshPro source is read only when fromText
        /// is null. If neither source is set, nothing changes. A target left unassigned is skipped,
        /// so one source can feed either or both targets.
        /// </summary>
        public void Clone()
        {
            if(this.fromText != null)
            {
                if(this.toTmpText != null)
                {
                    this.toTmpText.text = this.fromText.text;
                }
                if(this.toText != null)
                {
                    this.toText.text = this.fromText.text;
                }
            }
            else if(this.fromTmpText != null)
            {
                if(this.toTmpText != null)
                {
                    this.toTmpText.text = this.fromTmpText.text;
                }
                if(this.toText != null)
                {
                    this.toText.text = this.fromTmpText.text;
                }
            }
        }
    }
}
