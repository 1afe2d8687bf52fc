/*
 * Cycles a SpriteRenderer's color through a gradient on each late update, and puts back the
 * sprite's own color when the effect is disabled. Awake records that color before any tinting, so
 * OnDisable can restore it.
 */
using UnityEngine;
using MS.Manager;

using MS.Utility;

namespace MS.Effects
{
    [HelpURL("https://www.youtube.com/watch?v=eZ0eFiNs9H4")]
    public class SpriteGradientEffect : ManagedUpdateBehaviour
    {
        [SerializeField]
        private float effectSpeed = 1;

        [SerializeField]
        Gradient gradient;

        private SpriteRenderer _sr;
        /// <summary>
        /// The renderer is fetched on first use and cached. A destroyed renderer compares equal to
        /// null, so the next read looks it up again.
        /// </summary>
        private SpriteRenderer SpriteRenderer {
            get {
                if (_sr == null)
                {
                    _sr = GetComponent<SpriteRenderer>();
                }

                return _sr;
            }
            set
            {
                this._sr = value;
            }
        }

        private float lerp;
        private Color initialSpriteColor;

        /// <summary>
        /// Turns on the inherited lateUpdate flag and turns off update and fixedUpdate.
        /// </summary>
        private void OnValidate()
        {
            lateUpdate = true;
            update = false;
            fixedUpdate = false;
        }

        private void Awake()
        {
            // OnValidate runs only in the editor; an effect added at runtime needs the same flags.
            OnValidate();
            SpriteRenderer = GetComponent<SpriteRenderer>();

            initialSpriteColor = SpriteRenderer.color;
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            SpriteRenderer.color = initialSpriteColor;
        }

        public override void ManagedLateUpdate()
        {
            base.ManagedLateUpdate();

            // The value wraps to zero once it reaches 1 and drops any overshoot. With effectSpeed
            // 0.5, one trip through the gradient lasts 2 seconds.
            lerp += effectSpeed * Time.deltaTime;
            if (lerp >= 1)
            {
                lerp = 0;
            }

            SpriteRenderer.color = gradient.Evaluate(lerp);
        }
    }
}
