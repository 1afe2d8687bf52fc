/*
 * Steps a Scrollbar with back and forward buttons. Each click moves a target value between 0 and 1
 * by sliderIncrease and hides any button that would move past an end. Every managed update then
 * moves the scrollbar toward the target at sliderSpeed per second. Button listeners are added on
 * enable and removed on disable.
 */
using UnityEngine;
using UnityEngine.UI;
using MS.Manager;

namespace MS.UI
{
    [HelpURL("")]
    public class ControlSliderUi : ManagedUpdateBehaviour
    {
        [Range(0, 1), SerializeField]
        private float sliderIncrease = 0.1f;
        public float sliderSpeed = 2;

        [SerializeField]
        private Scrollbar scrollbar;
        [SerializeField]
        private Button backButton;
        [SerializeField]
        private Button forwardButton;

        /// <summary>
        /// Target value. The scrollbar only catches up gradually, and any value dragged away from
        /// the target is pulled back to it.
        /// </summary>
        private float currentValue = 0;

        protected override void OnEnable()
        {
            base.OnEnable();
            backButton.onClick.AddListener(BackButton_OnClick);
            forwardButton.onClick.AddListener(ForwardButton_OnClick);
        }

        private void ForwardButton_OnClick()
        {
            Forward();
        }

        private void BackButton_OnClick()
        {
            Back();
        }
        protected override void OnDisable()
        {
            base.OnDisable();
            backButton.onClick.RemoveListener(BackButton_OnClick);
            forwardButton.onClick.RemoveListener(ForwardButton_OnClick);
        }
        private void Start()
        {
            UpdateButtons();
        }
        public override void ManagedUpdate()
        {
            base.ManagedUpdate();
            if (scrollbar.value != currentValue)
            {
                // MoveTowards never overshoots, so the value lands exactly on the target and the
                // inequality check then stops further writes.
                scrollbar.value = Mathf.MoveTowards(scrollbar.value, currentValue, sliderSpeed * Time.deltaTime);
            }
        }
        public void Forward()
        {
            // The clamp keeps the target in range; for example, with a step of 0.3, going from 0.9
            // gives 1.2, which becomes 1 and hides the forward button.
            currentValue += sliderIncrease;
            currentValue = Mathf.Clamp(currentValue, 0, 1);
            UpdateButtons();
        }
        public void Back()
        {
            currentValue -= sliderIncrease;
            currentValue = Mathf.Clamp(currentValue, 0, 1);
            UpdateButtons();
        }
        /// <summary>
        /// Forward shows only below 1 and back only above 0, so at the start value of 0 only the
        /// forward button is visible.
        /// </summary>
        private void UpdateButtons()
        {
            forwardButton.gameObject.SetActive(currentValue < 1);
            backButton.gameObject.SetActive(currentValue > 0);
        }
    }
}
