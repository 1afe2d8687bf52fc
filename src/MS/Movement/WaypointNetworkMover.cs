/*
 * Moves a given transform through a WaypointNetwork's waypoints one index at a time, running each
 * leg as a coroutine on this component. Each leg travels at a speed stored in a shared field,
 * which Pause zeroes and Resume restores. Meanwhile the rotation blends toward the waypoint's own
 * rotation over rotationDuration seconds. Stop ends every leg started here.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MS.Utility;

namespace MS.Movement
{
    public class WaypointNetworkMover : MonoBehaviour
    {
        [Tooltip("How much time it takes to rotate toward the waypoint")]
        [SerializeField]
        private float rotationDuration = 2;

        /// <summary>
        /// Inside this class, EventArgs names the nested class declared below rather than
        /// System.EventArgs.
        /// </summary>
        public delegate void EventHandler(object sender, EventArgs args);
        EventArgs eventArgs = new EventArgs();

        public bool IsPaused { get; private set; }

        private float moveSpeed;
        private float moveSpeedBeforePause;

        public void Stop()
        {
            StopAllCoroutines();
        }

        /// <summary>
        /// A second Pause is ignored, so the saved speed is not overwritten with zero.
        /// </summary>
        public void Pause()
        {
            if (IsPaused) return;

            moveSpeedBeforePause = moveSpeed;

            moveSpeed = 0;

            IsPaused = true;
        }

        /// <summary>
        /// Resume without a prior Pause is ignored, which keeps the current speed.
        /// </summary>
        public void Resume()
        {
            if (!IsPaused) return;

            IsPaused = false;

            moveSpeed = moveSpeedBeforePause;
        }
        /// <summary>
        /// Travels from initialWaypoint to the last waypoint, in whichever direction the indices
        /// run.
        /// </summary>
        public IEnumerator MoveToWaypointEnd(Transform transformToMove, WaypointNetwork waypointNetwork, float moveSpeed, int initialWaypoint = 0)
        {
            yield return StartCoroutine(MoveToPointOnWaypoints(transformToMove, waypointNetwork, waypointNetwork.waypoints.Count - 1, moveSpeed, initialWaypoint));
        }

        /// <summary>
        /// Runs the same walk with the argument order of MoveBackwardToPointOnWaypoints; the goal
        /// defaults to waypoint 0.
        /// </summary>
        public IEnumerator MoveBackwardToPoint(Transform transformToMove, WaypointNetwork waypointNetwork, float moveSpeed, int initialWaypoint = 0, int waypointGoal = 0)
        {
            yield return StartCoroutine(MoveBackwardToPointOnWaypoints(transformToMove, waypointNetwork, waypointGoal, moveSpeed, initialWaypoint));
        }

        /// <summary>
        /// Moves first to initialWaypoint itself, then steps one index at a time toward the goal,
        /// up or down. For example, initial 1 and goal 4 visits 1, 2, 3 and 4. A goal past the end
        /// of the list is clamped to the last index.
        /// </summary>
        public IEnumerator MoveToPointOnWaypoints(Transform transformToMove, WaypointNetwork waypointNetwork, int goalPointIndex, float moveSpeed, int initialWaypoint = 0)
        {
            //Starts from this waypoint index
            int currentWaypointIndex = initialWaypoint;

            if (goalPointIndex >= waypointNetwork.waypoints.Count)
            {
                Debug.LogWarning("The entered goal index is higher then the list, moving to the end of the waypoint...");
                goalPointIndex = waypointNetwork.waypoints.Count - 1;
            }

            yield return StartCoroutine(MoveToPoint(transformToMove, waypointNetwork.waypoints[currentWaypointIndex], moveSpeed));

            while (currentWaypointIndex != goalPointIndex)
            {
                if (goalPointIndex > currentWaypointIndex)
                {
                    currentWaypointIndex++;
                }
                else
                {
                    currentWaypointIndex--;
                }
                yield return StartCoroutine(MoveToPoint(transformToMove, waypointNetwork.waypoints[currentWaypointIndex], moveSpeed));
            }
        }

        public IEnumerator MoveBackwardToPointOnWaypoints(Transform transformToMove, WaypointNetwork waypointNetwork, int goalPointIndex, float moveSpeed, int initialWaypoint)
        {
            //Starts from this waypoint index
            int currentWaypointIndex = initialWaypoint;

            // Only a negative goal is clamped here; the stepping below walks in either direction,
            // like MoveToPointOnWaypoints.
            if (goalPointIndex < 0)
            {
                Debug.LogWarning("The entered goal index is lower then the 0, moving to the start of waypoint...");
                goalPointIndex = 0;
            }

            yield return StartCoroutine(MoveToPoint(transformToMove, waypointNetwork.waypoints[currentWaypointIndex], moveSpeed));

            while (currentWaypointIndex != goalPointIndex)
            {
                if (goalPointIndex < currentWaypointIndex)
                {
                    currentWaypointIndex--;
                }
                else
                {
                    currentWaypointIndex++;
                }
                yield return StartCoroutine(MoveToPoint(transformToMove, waypointNetwork.waypoints[currentWaypointIndex], moveSpeed));
            }
        }

        /// <summary>
        /// Ends once the transform is within 0.1 units of the point, so a transform that is already
        /// that close does not move or turn at all.
        /// </summary>
        IEnumerator MoveToPoint(Transform transformToMove, Transform point, float moveSpeed)
        {
            //When transforming creatures between systems this variable is loose link
            this.moveSpeed = moveSpeed;

            var startRotation = transformToMove.rotation;

            float lerp = 0;

            while (Vector3.Distance(transformToMove.position, point.position) > 0.1f)
            {
                // Reading the field rather than the parameter lets Pause and Resume act on a leg
                // that is already running.
                transformToMove.position = Vector3.MoveTowards(transformToMove.position, point.position, this.moveSpeed * Time.deltaTime);

                // The blend keeps advancing even while paused, and it stops wherever it is on
                // arrival. With rotationDuration 2, reaching the point after 1 second leaves the
                // rotation halfway.
                lerp += Time.deltaTime / rotationDuration;
                transformToMove.rotation = Quaternion.Lerp(startRotation, point.rotation, lerp);

                yield return null;
            }
        }

        public class EventArgs : System.EventArgs
        {

        }
    }
}
