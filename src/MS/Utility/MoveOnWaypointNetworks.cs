using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MS.Movement;

namespace MS.Utility
{
    /// <summary>
    /// Requires a WaypointNetworkMover, which performs the actual movement.
    /// </summary>
    [HelpURL("")]
    [RequireComponent(typeof(WaypointNetworkMover))]
    public class MoveOnWaypointNetworks : MonoBehaviour
    {
        [Tooltip("The entity will move on waypoint networks in sequence")]
        [SerializeField]
        WaypointNetwork[] waypointNetworks;

        public float moveSpeed = 5f;

        WaypointNetworkMover waypointNetworkMover;

        private int currentWaypointNetworkIndex;


        #region MONOBEHAVIOUR
        private void Awake()
        {
            waypointNetworkMover = GetComponent<WaypointNetworkMover>();
        }

        private void OnEnable()
        {
            // Starts a new loop every enable, after stopping one still running from before a
            // disable and the mover's legs; the index is not reset, so movement resumes on the
            // network after the last one finished.
            StopAllCoroutines();
            waypointNetworkMover.Stop();
            StartCoroutine(MoveRoutine());
        }
        #endregion

        IEnumerator MoveRoutine()
        {
            // Checked only between networks, so a network in progress is finished by the mover
            // unless the coroutine stops.
            while (enabled)
            {
                yield return waypointNetworkMover.MoveToWaypointEnd(transform, waypointNetworks[currentWaypointNetworkIndex], moveSpeed);
                // Wraps to the first network after the last, e.g. with 3 networks the order is 0,
                // 1, 2, 0.
                currentWaypointNetworkIndex = (currentWaypointNetworkIndex + 1) % waypointNetworks.Length;
            }

        }
    }
}
