/*
 * Holds an ordered list of waypoint transforms, draws them in the editor and finds the waypoint
 * nearest to a given transform. When addChildrensAutomatically is set, drawing rebuilds the list
 * from the child transforms whenever the counts differ. closeLoop adds a path segment from the
 * last waypoint back to the first.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("MS/Waypoints/Waypint Network")]
public class WaypointNetwork : MonoBehaviour
{
    [SerializeField] private Color pathColor = Color.blue;
    [SerializeField] private float waypointRadius = 0.2f;

    public List<Transform> waypoints;
    public bool closeLoop;
    public bool addChildrensAutomatically;

    private void OnDrawGizmos()
    {
        if (waypoints == null) return;
        // Nothing is drawn when the object has no children, even if waypoints holds entries.
        if (transform.childCount <= 0) return;

        // Only the counts are compared, so reordering the children without changing their number
        // keeps the old list order.
        if (addChildrensAutomatically && waypoints.Count != transform.childCount)
        {
            AddAllChildrenToWaypoint();
        }

        for (int i = 0; i < waypoints.Count; i++)
        {
            // Each waypoint shows its local axes as one-unit lines: red for right, blue for
            // forward and green for up.
            Gizmos.color = Color.red;
            Gizmos.DrawLine(waypoints[i].position, waypoints[i].position + waypoints[i].right);
            Gizmos.color = Color.blue;
            Gizmos.DrawLine(waypoints[i].position, waypoints[i].position + waypoints[i].forward);
            Gizmos.color = Color.green;
            Gizmos.DrawLine(waypoints[i].position, waypoints[i].position + waypoints[i].up);
            Gizmos.color = pathColor;

            if (closeLoop)
            {
                if (i + 1 < waypoints.Count)
                {
                    Gizmos.DrawLine(waypoints[i].position, waypoints[i + 1].position);
                }
                else
                {
                    Gizmos.DrawLine(waypoints[i].position, waypoints[0].position);
                }
            }
            else
            {
                if (i + 1 < waypoints.Count)
                {
                    Gizmos.DrawLine(waypoints[i].position, waypoints[i + 1].position);
                }
            }
            Gizmos.DrawWireSphere(waypoints[i].position, waypointRadius);
        }

    }

    public int GetNearestWaypointIndex(Transform origin)
    {
        // Starts at 10000, so when every waypoint is at least that far away, or the list is empty,
        // index 0 is returned.
        float minimumDistanceFromNext = 10000;
        int indexToReturn = 0;
        for (int i = 0; i < waypoints.Count; i++)
        {
            float distance = Vector3.Distance(origin.position, waypoints[i].position);
            if (distance < minimumDistanceFromNext)
            {
                minimumDistanceFromNext = distance;
                indexToReturn = i;
            }
        }
        Debug.Log("Nearest waypoint index is " + indexToReturn);
        return indexToReturn;
    }

    private void AddAllChildrenToWaypoint()
    {
        waypoints.Clear();
        for (int i = 0; i < transform.childCount; i++)
        {
            waypoints.Add(transform.GetChild(i));
        }
    }

    private void AddWaypoint()
    {
        // Names the child after the list count plus one, so with three waypoints it becomes
        // "Waypoint (4)". The new object is only parented here and is not added to waypoints.
        GameObject obj = new GameObject("Waypoint (" + (waypoints.Count + 1) + ")");
        obj.transform.SetParent(transform);
        obj.transform.localPosition = Vector3.zero;
    }



}
