/*
 * Returns a copy of a vector with each given axis replaced and each null axis kept; e.g. Set(y: 2)
 * on (1,5,3) gives (1,2,3).
 */
using UnityEngine;

public static class Vector3Extensions
{
    public static Vector3 Set(this Vector3 vector3, float? x = null, float? y = null, float? z = null)
    {
        return new Vector3
        {
            x = x == null ? vector3.x : (float) x,
            y = y == null ? vector3.y : (float) y,
            z = z == null ? vector3.z : (float) z,
        };
    }
}
