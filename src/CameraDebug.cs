/*
 * Draws an editor-only wireframe box in the Scene view. It is a resolutionWidth by
 * resolutionHeight rectangle at the object's position on the world XY plane, copied 1500 units
 * along +Z, with the matching corners joined. The offsets use world axes, so the transform's
 * rotation and scale do not change the box.
 */
using UnityEngine;

public class CameraDebug : MonoBehaviour
{

    public float resolutionWidth;
    public float resolutionHeight;

    private Vector3 depth = new Vector3(0f, 0f, 1500f);

    void OnDrawGizmos()
    {
        Vector3 p1 = transform.position;
        Vector3 p2 = transform.position + new Vector3(0f, resolutionHeight, 0f);
        Vector3 p3 = transform.position + new Vector3(resolutionWidth, 0f, 0f);
        Vector3 p4 = transform.position + new Vector3(resolutionWidth, resolutionHeight, 0f);

        Gizmos.DrawLine(p1, p2);
        Gizmos.DrawLine(p1, p3);
        Gizmos.DrawLine(p2, p4);
        Gizmos.DrawLine(p4, p3);

        Gizmos.DrawLine(p1, p1 + depth);
        Gizmos.DrawLine(p3, p3 + depth);
        Gizmos.DrawLine(p2, p2 + depth);
        Gizmos.DrawLine(p4, p4 + depth);

        Gizmos.DrawLine(p1 + depth, p2 + depth);
        Gizmos.DrawLine(p1 + depth, p3 + depth);
        Gizmos.DrawLine(p2 + depth, p4 + depth);
        Gizmos.DrawLine(p4 + depth, p3 + depth);
    }
}
