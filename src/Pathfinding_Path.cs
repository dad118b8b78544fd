using System.Collections.Generic ;
using UnityEngine;


//Cause path can be single (Start - End) or long, (Start - Checkpoint - End), so this class needs to be abstrac enough as to cover both cases.
public class Pathfinding_Path
{
    //PATH DATA
    public Grid grid;
    public PathData pathData;
    
    //PATH GEN
    protected PathGeneration generation;

    //Callbacks
    public delegate void Callback();
    public Callback OnFoundPath;
    public Callback OnErrorPath;
 
    //PETICIONS
    public virtual void SetupPath(PathData data, Grid grid, Callback onPathFound , Callback onPathError)
    {

        pathData = data;
        this.grid = grid;
        //Callback
        OnFoundPath = onPathFound;
        OnErrorPath = onPathError;
        //Setup generation if no previous one was created
        if(generation == null)
        {
            generation = new PathGeneration();
            generation.grid = grid;
        }

        //Prepare update paths.
        UpdatePath();


    }

    /// <summary>
    /// Old flags are cleared before the search so a new route does not merge with the old one.
    /// </summary>
    public virtual void UpdatePath()
    {
        RemovePath();
        generation.FindPath(pathData.startPos, pathData.endPos, FoundPath, ErrorPath,true);
    }

    /// <summary>
    /// Marks the nodes, then notifies. Map refreshes its tiles on this notification.
    /// </summary>
    protected virtual void FoundPath(List<Node> path)
    {
        for (int i = 0; i < path.Count; i++)
        {
                path[i].isPath = true;
            }
            OnFoundPath();
    }

    public virtual void RemovePath()
    {
        List<Node> nodesToDelete = generation.pathNodes;

        if (nodesToDelete != null) { 
            for (int i = 0; i < nodesToDelete.Count; i++) {
                nodesToDelete[i].isPath = false;
            }
        }
    }
    void ErrorPath()
    {
        OnErrorPath();
    }
    public List<Node> GetPathNodes()
    {
        return generation.pathNodes;
    }
    /// <summary>
    /// Fails on the empty list if no search has succeeded yet.
    /// </summary>
    public Node GetStartNode()
    {
        return generation.pathNodes[0];
    }

    public Node GetEndNode()
    {
        return generation.pathNodes[generation.pathNodes.Count - 1];
    }

    void Start()
    {

    }
    void Update()
    {

    }

    /// <summary>
    /// Only pathData is saved. Nodes are recomputed on load.
    /// </summary>
    public string toJson()
    {
        string savejson = JsonUtility.ToJson(pathData);
        return savejson;
    }
}
