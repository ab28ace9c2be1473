/*
 * The implementer supplies start and end points and receives a path of points through the
 * write-only Path property.
 */
using System.Collections.Generic;
using UnityEngine;

internal interface IPathfindable
{
    Vector2 StartPoint { get; }

    Vector2 EndPoint { get; }
    
    LinkedList<Vector2> Path { set; }
}
