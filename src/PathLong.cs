using UnityEngine;
using System.Collections.Generic;

//A Path from A to B with checkpoints on the way
public class PathLong : Pathfinding_Path
{
    /// <summary>
    /// Segment i runs from checkpoint i-1 (or the start) to checkpoint i (or the end when i equals
    /// the count). For example, two checkpoints give segments 0, 1 and 2.
    /// </summary>
    int currentNodeID = 0; // 0 = Start, 1 = Point A .... X = EndPoint

    //<-----------------
    public override void SetupPath(PathData data, Grid grid, Callback onPathFound, Callback onPathError)
    {
       
        pathData = data;
        this.grid = grid;
        //Callback
        OnFoundPath = onPathFound;
        OnErrorPath = onPathError;
        //Setup generation if no previous one was created
        if (generation == null)
        {
            generation = new PathGeneration();
            generation.grid = grid;
        }

        //Prepare update paths.
        UpdatePath();
    }

    public override void UpdatePath()
    {
        //Remove Previous paths
        Vector2 startNodePos = new Vector2(pathData.startPos.x, pathData.startPos.y); //Firs pass
        if (currentNodeID > 0)
        {
            startNodePos = new Vector2((int)pathData.requiredPoints[currentNodeID-1].x, (int)pathData.requiredPoints[currentNodeID - 1].y);
        }

        Vector2 endNodePos;

        if (currentNodeID != pathData.requiredPoints.Count)
        {
            int x = (int)pathData.requiredPoints[currentNodeID].x;
            int y = (int)pathData.requiredPoints[currentNodeID].y;

            endNodePos = new Vector2(x, y); //If it's not the end of the list.
        }
        else
        {
            endNodePos = pathData.endPos; 
        }

        // On the first segment this clears the whole previous route. Later segments have no flags
        // set yet.
        RemovePath();


        generation.FindPath(startNodePos, endNodePos, FoundPath, ErrorPath, true);
    }

    /// <summary>
    /// Every segment after the first drops its first node, which repeats the previous segment's
    /// end. For example, segments of 4 and 3 nodes give 6 nodes.
    /// </summary>
    protected override void FoundPath(List<Node> path) {
        //We can't end the node on the same spot it starts
        if (generation.fullPath.Count>0)
            path.RemoveAt(0);
        //Make sure that the next node starts where the old one ends!
        for(int i =0; i<path.Count ; i++)
        {
            generation.fullPath.Add(path[i]); //Isn't smart enough to compute paths that end nodes can be start nodes
        }
        
        if (currentNodeID != pathData.requiredPoints.Count)
        {
            currentNodeID++;
            // Each found segment starts the next search synchronously.
            UpdatePath();
        }
        else
        {
            //Here we finished the whole path, we need to reset everything so it works go again.
            generation.startNode.isStartNode = false;
            generation.endNode.isEndNode = false;

            generation.startNode = grid.GetNodeByPoint(pathData.startPos);
            generation.endNode = grid.GetNodeByPoint(pathData.endPos);

            generation.startNode.isStartNode = true;
            generation.endNode.isEndNode = true;

            generation.pathNodes = generation.fullPath;
            currentNodeID = 0;
            generation.fullPath = new List<Node>();
            base.FoundPath(generation.pathNodes);
        }
    }
    /// <summary>
    /// Resets the chain so the next UpdatePath begins again from the start.
    /// </summary>
    void ErrorPath()
    {
        OnErrorPath();
        currentNodeID = 0;
        generation.fullPath = new List<Node>();
    }
}
