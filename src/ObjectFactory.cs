using UnityEngine;

/// <summary>
/// Makes empty interface objects.
/// </summary>
internal static class ObjectFactory
{
    /// <summary>
    /// A new UI object under parent, at (x, y) from the parent's position.
    /// </summary>
    public static GameObject Get(Transform parent, float x, float y, string name)
    {
        var o = new GameObject(name, typeof(RectTransform));
        o.transform.SetParent(parent, false);
        o.transform.localPosition = new Vector3(x, y, 0);
        return o;
    }
}
