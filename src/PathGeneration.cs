using UnityEngine;
using System.Collections.Generic;

//Pathfidning in order to find the shortest path to go.

public class PathGeneration 
{
    public delegate void SuccessCallback(List<Node> path);
    public delegate void FailCallback();

    /// <summary>
    /// Holds the last found route. RemovePath reads it to clear the isPath flags.
    /// </summary>
    public List<Node> pathNodes; //This will help ensure that we don't need to do a goddamn full search on update
    public Grid grid;
    public SuccessCallback OnComplete;
    public FailCallback OnFail;

    List<Node> currentPath;

    /// <summary>
    /// Leaves fullPath, startNode and endNode untouched.
    /// </summary>
    public void Reset()
    {
        OnFail = null;
        OnComplete = null;
        pathNodes = new List<Node>();
    }
  
    public Node startNode;
    public Node endNode;

    /// <summary>
    /// Collects the segments of a checkpoint route. Plain routes leave it empty, so the adjacency
    /// check below has no effect for them.
    /// </summary>
    public List<Node> fullPath = new List<Node>(); //For long paths
    //
    public void FindPath(Vector2 startPos, Vector2 endPos, SuccessCallback onComplete, FailCallback onFail, bool newPath = true)
    {
        if (newPath)
        {
            Reset();
        }
        OnComplete = onComplete;
        OnFail = onFail;
        currentPath = new List<Node>();
        //a* pathfiding implementation

        //Reset isStart to avoid bugs.
        if (startNode != null) { startNode.isStartNode = false; }
        if (endNode != null) { endNode.isEndNode = false; }

        startNode = grid.GetNodeByPoint(startPos); //Apply the movement to each frame
        endNode = grid.GetNodeByPoint(endPos);

        startNode.isStartNode = true;
        endNode.isEndNode = true;

        List<Node> openSet = new List<Node>();
        HashSet<Node> closedSet = new HashSet<Node>();

        openSet.Add(startNode);

        while (openSet.Count > 0)
        {
            //Find the next smallest step (F + H)
           Node currentNode = openSet[0];
            for (int i = 1; i < openSet.Count; i++)
            {
                
                if (openSet[i].fCost < currentNode.fCost || openSet[i].fCost == currentNode.fCost)
                {
                    if (openSet[i].fCost < currentNode.fCost || openSet[i].hCost < currentNode.hCost)
                    {
                        currentNode = openSet[i];
                    }
                }
            }

            openSet.Remove(currentNode);
            closedSet.Add(currentNode);

            if (currentNode == endNode)
            {
                RetracePath(startNode, endNode);
                return;
            }

            foreach (Node neighbour in grid.GetNeighbours(currentNode))
            {
                // Unwalkable nodes are skipped unless they are the goal, so an end placed on a
                // blocked tile is still reachable.
                if ((!neighbour.walkable && neighbour != endNode) || closedSet.Contains(neighbour)) continue;

                //Check no weird diagonal pathing !
                //Basically it's not allowed to have any near nodes to be in a path if not one of the prev, next ones.
                //So we need to fix this to avoid diagonal waklthrough.
                bool skipNode = false;
                // Skips a neighbour if any of its neighbours other than the current node is
                // already in fullPath. This stops a new segment from running alongside earlier
                // ones.
                if (fullPath != null)
                {
                    foreach (Node neighbourNodes in grid.GetNeighbours(neighbour))
                    {
                        if (neighbourNodes != currentNode) //Main concern
                        {
                            //If they both are on path, then a new maze path
                            if (fullPath.Contains(neighbourNodes))
                            {
                                skipNode = true;
                            }
                        }
                    }
                }
                if(skipNode) continue;

                // All steps are orthogonal, so each step costs 10.
                int checkCost = currentNode.gCost + GetDistance(currentNode, neighbour); //Get Distance is G Cost.
                if (checkCost < neighbour.gCost || !openSet.Contains(neighbour))
                {
                    neighbour.gCost = checkCost;
                    neighbour.hCost = GetDistance(neighbour, endNode);
                    neighbour.parent = currentNode;

                    if (!openSet.Contains(neighbour))
                        openSet.Add(neighbour);
                }
            }
       

        }
    
        // Only OnFail runs. pathNodes stays as Reset left it.
        Debug.Log("Not possible");
        OnFail();
    }
 
    /// <summary>
    /// Walks the parent links back from the end, then reverses them, so the list runs from start to
    /// end with both included.
    /// </summary>
    void RetracePath(Node startNode, Node endNode)
    {
        Node current = endNode;
        while (current != startNode)
        {
            currentPath.Add(current);
            current = current.parent;
        }
        currentPath.Add(current);

       currentPath.Reverse();
  
        pathNodes = currentPath;
        OnComplete(currentPath);
        

    }

    /// <summary>
    /// Weights straight steps 10 and diagonal steps 14. For example, dx=3 and dy=1 give 14 + 20 =
    /// 34, which never exceeds the orthogonal cost of 40.
    /// </summary>
    int GetDistance(Node nodeA, Node nodeB)
    {
        int distanceX = Mathf.Abs(nodeA.gridX - nodeB.gridX);
        int distanceY = Mathf.Abs(nodeA.gridY - nodeB.gridY);

        if (distanceX > distanceY)
        {
            return 14 * distanceY + 10 * (distanceX - distanceY);
        }
        return 14 * distanceX + 10 * (distanceY - distanceX);
    }

}
