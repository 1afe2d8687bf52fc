/*
 * Walks the object around a WaypointNetwork forever by driving the required WaypointNetworkMover.
 * The walk starts at the nearest waypoint and runs to the last one. A closed loop then begins
 * again from waypoint 0, while an open one first walks back to waypoint 0. SetWaypointNetwork
 * swaps networks at runtime and restarts the walk.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MS.Utility;
using MS.Manager;

namespace MS.Movement
{
    [HelpURL("https://www.youtube.com/watch?v=eZ0eFiNs9H4")]
    [RequireComponent(typeof(WaypointNetworkMover))]
    public class MoveOnWaypointNetwork : MonoBehaviour
    {
        [SerializeField]
        private WaypointNetwork waypointNetwork;

        public float moveSpeed = 2;

        WaypointNetworkMover waypointNetworkMover;

        private void Awake()
        {
            waypointNetworkMover = GetComponent<WaypointNetworkMover>();
        }

        private void Start()
        {
            StartCoroutine(MoveRoutine());
        }

        public void SetWaypointNetwork(WaypointNetwork waypointNetwork)
        {
            // Stopping this component's walk and the mover's legs before restarting keeps two
            // walks from running at once.
            StopAllCoroutines();
            waypointNetworkMover.Stop();
            this.waypointNetwork = waypointNetwork;

            StartCoroutine(MoveRoutine());
        }

        IEnumerator MoveRoutine()
        {
            int i = FindNearestWaypointIndex();

            while (true)
            {
                // The mover's coroutine runs nested inside this one, so the loop waits here until
                // the last waypoint is reached.
                yield return waypointNetworkMover.MoveToWaypointEnd(transform, waypointNetwork, moveSpeed, i);

                if (waypointNetwork.closeLoop)
                {
                    // The next pass first travels from the last waypoint to waypoint 0.
                    i = 0;
                }
                else
                {
                    yield return waypointNetworkMover.MoveBackwardToPointOnWaypoints(transform, waypointNetwork, 0, moveSpeed, waypointNetwork.waypoints.Count - 1);
                    i = 0;
                }
            }
        }

        /// <summary>
        /// Returns the index of the closest waypoint. Ties keep the lower index, and if no waypoint
        /// is nearer than 1000 units it returns 0.
        /// </summary>
        int FindNearestWaypointIndex()
        {
            int nearestWaypointIndex = 0;

            float nearestDistance = 1000;
            for (int i = 0; i < waypointNetwork.waypoints.Count; i++)
            {
                var theDistance = Vector3.Distance(transform.position, waypointNetwork.waypoints[i].position);
                if (theDistance < nearestDistance)
                {
                    nearestDistance = theDistance;
                    nearestWaypointIndex = i;
                }
            }

            return nearestWaypointIndex;
        }
    }
}
