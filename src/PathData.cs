using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// Positions are grid coordinates and are serialized by JsonUtility. PathLong truncates checkpoints
/// to whole numbers.
/// </summary>
[System.Serializable]
public class PathData{

    public Vector2 startPos = new Vector2(0, 0);
    public Vector2 endPos = new Vector2(1, 0);
    public List<Vector2> requiredPoints = new List<Vector2>(); //These can provide larger paths if the start and end point needs to complete a os so.

    /// <summary>
    /// Start and end are both at the origin.
    /// </summary>
    public static PathData Empty()
    {
        return new PathData { startPos = new Vector2(), endPos = new Vector2() };
    }
}
