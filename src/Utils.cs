/// <summary>
/// Small helpers shared by the battle code.
/// </summary>
internal static class Utils
{
    /// <summary>
    /// Distance between two objects' positions on the map plane.
    /// </summary>
    public static float Distance(UnityEngine.Component a, UnityEngine.Component b)
    {
        return ((UnityEngine.Vector2)a.transform.position - (UnityEngine.Vector2)b.transform.position).magnitude;
    }
}
