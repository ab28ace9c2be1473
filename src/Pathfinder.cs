using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A* search over a grid's free cells, in eight directions without cutting blocked corners.
/// </summary>
internal sealed class Pathfinder
{
    private static readonly IntVector2[] steps =
    {
        new IntVector2(1, 0), new IntVector2(-1, 0), new IntVector2(0, 1), new IntVector2(0, -1),
        new IntVector2(1, 1), new IntVector2(1, -1), new IntVector2(-1, 1), new IntVector2(-1, -1)
    };

    private readonly MapGrid grid;

    public Pathfinder(MapGrid grid)
    {
        this.grid = grid;
    }

    /// <summary>
    /// The last path found: the start point, the centres of the cells between, the end point.
    /// </summary>
    public LinkedList<Vector2> Path { get; private set; }

    public bool FindPath(Vector2 start, Vector2 end)
    {
        var from = grid.Cell(start);
        var to = grid.Cell(end);
        if (!grid.IsFree(from) || !grid.IsFree(to))
            return false;

        var cameFrom = new Dictionary<IntVector2, IntVector2>();
        var cost = new Dictionary<IntVector2, float> { [from] = 0 };
        var open = new PriorityQueue<IntVector2, float>();
        open.Enqueue(from, Estimate(from, to));

        while (open.TryDequeue(out var cell, out _))
        {
            if (cell.Equals(to))
            {
                Path = Build(cameFrom, from, to, start, end);
                grid.AddPath(Path);
                return true;
            }

            foreach (var step in steps)
            {
                var next = new IntVector2(cell.x + step.x, cell.y + step.y);
                // A diagonal step needs both cells beside it free.
                if (!grid.IsFree(next) || !grid.IsFree(new IntVector2(cell.x + step.x, cell.y)) || !grid.IsFree(new IntVector2(cell.x, cell.y + step.y)))
                    continue;
                var nextCost = cost[cell] + (step.x != 0 && step.y != 0 ? 1.4142f : 1f);
                if (cost.TryGetValue(next, out var known) && known <= nextCost)
                    continue;
                cost[next] = nextCost;
                cameFrom[next] = cell;
                open.Enqueue(next, nextCost + Estimate(next, to));
            }
        }
        return false;
    }

    /// <summary>
    /// Octile distance: never more than the real cost, so the first path out is a shortest one.
    /// </summary>
    private static float Estimate(IntVector2 a, IntVector2 b)
    {
        var dx = System.Math.Abs(a.x - b.x);
        var dy = System.Math.Abs(a.y - b.y);
        return System.Math.Max(dx, dy) + 0.4142f * System.Math.Min(dx, dy);
    }

    private LinkedList<Vector2> Build(Dictionary<IntVector2, IntVector2> cameFrom, IntVector2 from, IntVector2 to, Vector2 start, Vector2 end)
    {
        var path = new LinkedList<Vector2>();
        path.AddFirst(end);
        for (var cell = to; !cell.Equals(from); cell = cameFrom[cell])
        {
            if (!cell.Equals(to))
                path.AddFirst(grid.Center(cell));
        }
        path.AddFirst(start);
        return path;
    }
}
