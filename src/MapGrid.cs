using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A player's side of the map cut into square cells; buildings block the cells under them, and the
/// pathfinder walks the free ones.
/// </summary>
internal sealed class MapGrid
{
    public readonly Pathfinder Pathfinder;

    private readonly Bounds2D area;
    private readonly float cellSize;
    /// <summary>
    /// How many blocked areas cover each cell, so overlapping areas free a cell only when all are
    /// gone.
    /// </summary>
    private readonly int[,] blocked;
    private readonly List<LinkedList<Vector2>> paths = new List<LinkedList<Vector2>>();

    public MapGrid(Bounds2D area, float cellSize)
    {
        this.area = area;
        this.cellSize = cellSize;
        blocked = new int[
            Mathf.Max(1, (int)System.Math.Ceiling((area.Max.x - area.Min.x) / cellSize)),
            Mathf.Max(1, (int)System.Math.Ceiling((area.Max.y - area.Min.y) / cellSize))];
        Pathfinder = new Pathfinder(this);
    }

    /// <summary>
    /// The paths found so far.
    /// </summary>
    public IEnumerable<LinkedList<Vector2>> Paths => paths;

    private int Width => blocked.GetLength(0);

    private int Height => blocked.GetLength(1);

    public void ExcludeArea(Bounds2D bounds) => Mark(bounds, 1);

    public void IncludeArea(Bounds2D bounds) => Mark(bounds, -1);

    private void Mark(Bounds2D bounds, int delta)
    {
        var min = Cell(bounds.Min);
        var max = Cell(bounds.Max);
        for (var x = System.Math.Max(min.x, 0); x <= System.Math.Min(max.x, Width - 1); x++)
            for (var y = System.Math.Max(min.y, 0); y <= System.Math.Min(max.y, Height - 1); y++)
                blocked[x, y] += delta;
    }

    public bool IsFree(IntVector2 cell)
    {
        return cell.x >= 0 && cell.y >= 0 && cell.x < Width && cell.y < Height && blocked[cell.x, cell.y] <= 0;
    }

    public IntVector2 Cell(Vector2 point)
    {
        return new IntVector2(
            (int)System.Math.Floor((point.x - area.Min.x) / cellSize),
            (int)System.Math.Floor((point.y - area.Min.y) / cellSize));
    }

    public Vector2 Center(IntVector2 cell)
    {
        return new Vector2(area.Min.x + (cell.x + 0.5f) * cellSize, area.Min.y + (cell.y + 0.5f) * cellSize);
    }

    public void AddPath(LinkedList<Vector2> path)
    {
        paths.Add(path);
    }
}
