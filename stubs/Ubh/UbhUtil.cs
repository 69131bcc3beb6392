// Stand-in for the Uni Bullet Hell package: UbhUtil, the axis a bullet moves on, the angle from one
// transform to another and the transform found by a tag. Written from the project's callers.
using UnityEngine;

/// <summary>
/// Angle and lookup helpers shared by the shots and bullets.
/// </summary>
public class UbhUtil
{
    /// <summary>
    /// Plane a bullet moves in. X_AND_Y turns about Z and moves along transform.up; X_AND_Z turns
    /// about Y (the angle negated) and moves along transform.forward.
    /// </summary>
    public enum AXIS
    {
        X_AND_Y,
        X_AND_Z,
    }

    /// <summary>
    /// Angle in degrees that turns a bullet at <paramref name="from"/> to face <paramref name="to"/>:
    /// 0 points along +Y (+Z on X_AND_Z), 90 along -X, as SetEulerAnglesZ(angle) turns transform.up.
    /// </summary>
    public static float GetAngleFromTwoPosition(Transform from, Transform to, AXIS axisMove)
    {
        Vector3 d = to.position - from.position;
        float forward = axisMove == AXIS.X_AND_Z ? d.z : d.y;
        return Mathf.Atan2(-d.x, forward) * Mathf.Rad2Deg;
    }

    /// <summary>
    /// Transform of the first object carrying the tag, or null when none does.
    /// </summary>
    public static Transform GetTransformFromTagName(string tagName)
    {
        GameObject go = GameObject.FindGameObjectWithTag(tagName);
        return go != null ? go.transform : null;
    }
}
