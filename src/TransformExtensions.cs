/*
 * Returns a transform's direct children as an array in sibling order, and sets world or local
 * position per axis through the Set extension, where a null axis keeps its current value.
 */
using UnityEngine;

public static class TransformExtensions
{
    public static Transform[] GetChildren(this Transform transform)
    {
        var children = new Transform[transform.childCount];
        for (var i = 0; i < children.Length; i++)
        {
            children[i] = transform.GetChild(i);
        }

        return children;
    }

    public static void SetPosition(this Transform transform, float? x = null, float? y = null, float? z = null)
    {
        transform.position = transform.position.Set(x, y, z);
    }
    
    public static void SetLocalPosition(this Transform transform, float? x = null, float? y = null, float? z = null)
    {
        transform.localPosition = transform.localPosition.Set(x, y, z);
    }
}
