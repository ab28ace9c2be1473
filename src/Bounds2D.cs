/// <summary>
/// Axis-aligned rectangle on the map.
/// </summary>
[System.Serializable]
public struct Bounds2D
{
    public UnityEngine.Vector2 Min;
    public UnityEngine.Vector2 Max;

    public Bounds2D(UnityEngine.Vector2 min, UnityEngine.Vector2 max)
    {
        Min = min;
        Max = max;
    }

    public bool Contains(UnityEngine.Vector2 point)
    {
        // Edges count as inside: with Min (0, 0) and Max (10, 10), the point (10, 0) is contained.
        return point.x >= Min.x && point.x <= Max.x && point.y >= Min.y && point.y <= Max.y;
    }
}
