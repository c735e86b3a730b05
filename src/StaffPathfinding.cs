/*
 * Keeps an ordered list of waypoints, treats the first as the current target and drops it once the
 * object is within DestinationReachApproximation as measured by XZDistance. Nothing here moves the
 * object; it only draws debug markers and consumes reached waypoints.
 */
using Assets.Scripts;
using System.Collections.Generic;
using UnityEngine;

public class StaffPathfinding : MonoBehaviour
{
    private Vector3? _destination;
    private List<Vector3> _destinations;
    public float DestinationReachApproximation;

    public bool HasDestination
    {
        get
        {
            return _destination != null || (_destinations != null && _destinations.Count > 0);
        }
    }

    private void Start()
    {
        // The list exists only after Start, so AddDestination must not be called before it; reach
        // distances below 0.5 are raised to 0.5.
        this._destinations = new List<Vector3>();

        if (DestinationReachApproximation < 0.5f)
        {
            DestinationReachApproximation = 0.5f;
        }
    }

    private void Update()
    {
        // The current target is the first one listed.
        _destination = _destinations.Count > 0 ? _destinations[0] : null;

        this.DrawDebugLines();

        if (this.CheckDestinationReached(gameObject.transform.position, DestinationReachApproximation, _destination))
        {
            // Remove drops the first equal entry, which is the head just read; _destination keeps
            // the removed point until the next Update.
            _destinations.Remove(_destination.Value);
        }
    }

    public void AddDestination(Vector3 destination)
    {
        this._destinations.Add(destination);
    }

    private void DrawDebugLines()
    {
        var startPoint = new Vector3(gameObject.transform.position.x, 0, gameObject.transform.position.z);

        // Start point
        ExtendedDebug.VerticalLine(Color.red, startPoint, 100, 10f);

        // Destination
        if (!HasDestination)
            return;
        ExtendedDebug.VerticalLine(Color.yellow, _destination.Value, 100, 10f);
    }

    private bool CheckDestinationReached(Vector3 currentPosition, float approximation, Vector3? destination)
    {
        if (destination == null)
            return false;
        return currentPosition.XZDistance(destination.Value) < approximation;
    }
}
