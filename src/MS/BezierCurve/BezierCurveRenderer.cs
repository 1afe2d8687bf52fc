/*
 * Places a list of transforms along the BezierCurve on the same GameObject and turns each one's
 * chosen axis to follow the curve. Each entry stores a curve parameter from 0 to 1.
 * UpdateRenderers moves each entry to its point and aims the selected axis toward the point 0.1
 * further along. This runs on every managed update and also on inspector edits through OnValidate,
 * so placement shows in the editor too. On enable, every entry's object is switched on or off
 * according to renderersStartingState.
 */
using MS.BezierCurve;
using MS.Manager;
using UnityEngine;

namespace MS.BezierCurve
{
    [RequireComponent(typeof(BezierCurve)), HelpURL("")]
    public class BezierCurveRenderer : ManagedUpdateBehaviour
    {
        /// <summary>
        /// Value passed to ToggleRenderers in OnEnable.
        /// </summary>
        public bool renderersStartingState = true;
        public bool rotateRenders;
        public RotateDirection rotateDirection;
        public BezierRenderObject[] bezierRenderObjects;

        private BezierCurve _bezierCurve;
        /// <summary>
        /// Fetches and caches the BezierCurve on first use, so OnValidate and ManagedUpdate can
        /// both reach it without depending on initialisation order.
        /// </summary>
        private BezierCurve BezierCurve { get { if (_bezierCurve == null) _bezierCurve = GetComponent<BezierCurve>(); return _bezierCurve; } set => _bezierCurve = value; }

        public enum RotateDirection : int { Forward, Up, Right }

        [System.Serializable]
        public class BezierRenderObject
        {
            public Transform transform;
            [Tooltip("0 is the start of the bezier, 1 is the end"), Range(0, 1)]
            public float positionInBazier;

            public void SetPosition(BezierCurve bezierCurve)
            {
                if (transform == null) return;
                transform.position = bezierCurve.GetPosition(positionInBazier);
            }

            public void SetUpDirection(BezierCurve bezierCurve)
            {
                if (transform == null) return;
                // The direction is the chord to the point 0.1 further along the curve. Near the
                // end the parameter passes 1, so the curve is extrapolated; for example, at 0.95
                // the axis aims toward the point evaluated at 1.05.
                Vector3 forwardPosition = (bezierCurve.GetPosition(positionInBazier + .1f)) - (bezierCurve.GetPosition(positionInBazier));
                transform.up = forwardPosition;
            }
            public void SetRightDirection(BezierCurve bezierCurve)
            {
                if (transform == null) return;
                Vector3 forwardPosition = (bezierCurve.GetPosition(positionInBazier + .1f)) - (bezierCurve.GetPosition(positionInBazier));
                transform.right = forwardPosition;
            }
            public void SetForwardDirection(BezierCurve bezierCurve)
            {
                if (transform == null) return;
                Vector3 forwardPosition = (bezierCurve.GetPosition(positionInBazier + .1f)) - (bezierCurve.GetPosition(positionInBazier));
                transform.forward = forwardPosition;
            }

            /// <summary>
            /// Switches the entry's whole GameObject on or off, not just a renderer component.
            /// </summary>
            public void ToggleRenderer(bool toggle)
            {
                if (transform == null) return;
                transform.gameObject.SetActive(toggle);
            }
        }

        private void OnValidate()
        {
            UpdateRenderers();
        }
        protected override void OnEnable()
        {
            base.OnEnable();
            ToggleRenderers(renderersStartingState);
        }
        public override void ManagedUpdate()
        {
            base.ManagedUpdate();
            UpdateRenderers();
        }
        public void ToggleRenderers(bool toggle)
        {
            // Needs bezierRenderObjects to be non-null; entries without a transform are skipped
            // inside each entry method.
            for (int i = 0; i < bezierRenderObjects.Length; i++)
            {
                bezierRenderObjects[i].ToggleRenderer(toggle);
            }
        }
        private void AutoAdjust()
        {
            for (int i = 0; i < bezierRenderObjects.Length; i++)
            {
                // Overwrites each entry's parameter with a value that UtilityMethods.ConvertRange
                // computes from its index, the index range 0 to Length-1 and the target range 0 to
                // 1.
                float pos = UtilityMethods.ConvertRange(0, bezierRenderObjects.Length - 1, 0, 1, i);
                bezierRenderObjects[i].positionInBazier = pos;
            }
        }
        private void UpdateRenderers()
        {
            for (int i = 0; i < bezierRenderObjects.Length; i++)
            {
                // Position is set before rotation. The three direction methods each sample the
                // curve at the stored parameter again.
                bezierRenderObjects[i].SetPosition(BezierCurve);
                switch (rotateDirection)
                {
                    case RotateDirection.Forward:
                        bezierRenderObjects[i].SetForwardDirection(BezierCurve);
                        break;
                    case RotateDirection.Up:
                        bezierRenderObjects[i].SetUpDirection(BezierCurve);
                        break;
                    case RotateDirection.Right:
                        bezierRenderObjects[i].SetRightDirection(BezierCurve);
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
