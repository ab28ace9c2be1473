/// <summary>
/// Integer grid coordinate; a dictionary key for formation cells.
/// </summary>
[System.Serializable]
public struct IntVector2
{
    public int x;
    public int y;

    public IntVector2(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    public UnityEngine.Vector2 toVector2 => new UnityEngine.Vector2(x, y);
}
