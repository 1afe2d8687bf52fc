/*
 * Evaluates a cubic Bezier curve defined by four scene transforms and draws it as an editor gizmo.
 * GetPosition blends the start point, the two control points and the end point by repeated linear
 * interpolation. OnDrawGizmos samples GetPosition along the curve to draw it as a chain of short
 * lines, then adds green handle lines from each end to its control point.
 */
using MS.BezierCurve;
using MS.Manager;
using UnityEngine;

namespace MS.BezierCurve
{
    [HelpURL("")]
    public class BezierCurve : MonoBehaviour
    {
        public Transform startPoint;
        public Transform endPoint;
        public Transform controlPointStart;
        public Transform controlPointEnd;

        [SerializeField]
        private Color curveColor = Color.white;

        private void OnDrawGizmos()
        {
            // Gizmo drawing is skipped until all four transforms are assigned; GetPosition itself
            // has no such check.
            if (startPoint == null || endPoint == null || controlPointEnd == null || controlPointStart == null) return;

            Gizmos.color = curveColor;
            Vector3 start = startPoint.position;
            float resolution = .02f;

            // With a resolution of 0.02 this gives about 50 segments; the loop starts at 1 because
            // start already holds the point at 0, and each segment begins where the last one
            // ended.
            int steps = Mathf.FloorToInt(1 / resolution);
            for (int i = 1; i <= steps; i++)
            {
                float lerp = i * resolution;
                Vector3 end = GetPosition(lerp);
                Gizmos.DrawLine(start, end);
                start = end;
            }
            Gizmos.color = Color.green;

            Gizmos.DrawLine(startPoint.position, controlPointStart.position);
            Gizmos.DrawLine(controlPointEnd.position, endPoint.position);
        }

        /// <summary>
        /// Uses de Casteljau's steps: three blends of neighbouring points, two blends of those
        /// results, then one final blend. At 0 it returns the start position and at 1 the end
        /// position. At 0.5 the four points get the weights 1/8, 3/8, 3/8 and 1/8. Input is not
        /// clamped, so values outside 0..1 extrapolate past the ends.
        /// </summary>
        public Vector3 GetPosition(float lerp)
        {
            float inverseLerp = 1 - lerp;

            Vector3 AB = inverseLerp * startPoint.position + lerp * controlPointStart.position;
            Vector3 BC = inverseLerp * controlPointStart.position + lerp * controlPointEnd.position;
            Vector3 CD = inverseLerp * controlPointEnd.position + lerp * endPoint.position;

            Vector3 ABC = inverseLerp * AB + lerp * BC;
            Vector3 BCD = inverseLerp * BC + lerp * CD;
            return inverseLerp * ABC + lerp * BCD;
        }
    }
}
