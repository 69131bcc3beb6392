// Stand-in for the Uni Bullet Hell package: the Transform extension methods its bullets use to set,
// turn and reset their rotation and position. Written from the project's callers.
using UnityEngine;

/// <summary>
/// Single-axis euler edits and resets on a Transform.
/// </summary>
public static class UbhTransformExtensions
{
    public static void SetEulerAnglesY(this Transform self, float y)
    {
        Vector3 euler = self.eulerAngles;
        euler.y = y;
        self.eulerAngles = euler;
    }

    public static void SetEulerAnglesZ(this Transform self, float z)
    {
        Vector3 euler = self.eulerAngles;
        euler.z = z;
        self.eulerAngles = euler;
    }

    public static void AddEulerAnglesY(this Transform self, float y)
    {
        self.SetEulerAnglesY(self.eulerAngles.y + y);
    }

    public static void AddEulerAnglesZ(this Transform self, float z)
    {
        self.SetEulerAnglesZ(self.eulerAngles.z + z);
    }

    /// <summary>
    /// Moves to the origin of the parent (local) or of the world.
    /// </summary>
    public static void ResetPosition(this Transform self, bool isLocal)
    {
        if (isLocal)
        {
            self.localPosition = Vector3.zero;
        }
        else
        {
            self.position = Vector3.zero;
        }
    }

    /// <summary>
    /// Turns back to no rotation, relative to the parent (local) or to the world.
    /// </summary>
    public static void ResetRotation(this Transform self, bool isLocal)
    {
        if (isLocal)
        {
            self.localRotation = Quaternion.identity;
        }
        else
        {
            self.rotation = Quaternion.identity;
        }
    }
}
