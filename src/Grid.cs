/*
 * Builds a fixed two-dimensional array of Node objects, flags its outer ring as edge nodes, and
 * serves bounds-checked lookups and four-way neighbour lists. ResetGrid clears path, start and end
 * flags, and ApplyNodeData copies walkable and flag values in from another array. Until Setup
 * runs, both sizes are -1, so the loops do nothing and every lookup returns null.
 */
using System.Collections.Generic;
using UnityEngine;


public class Grid
{

    public Node[,] nodeArray;
    public int gridSize_X = -1;
    public int gridSize_Y = -1;

    public void Setup(int sizeX, int sizeY)
    {
        gridSize_X = sizeX;
        gridSize_Y = sizeY;
        SetupNodes();
    }
    void Update()
    {

    }

    void SetupNodes()
    {
        nodeArray = new Node[gridSize_X, gridSize_Y];
        for (int x = 0; x < gridSize_X; x++)
        {
            for (int y = 0; y < gridSize_Y; y++)
            {
                // Each node stores its own indices so GetNeighbours can work from a Node alone.
                nodeArray[x, y] = new Node();
                nodeArray[x, y].gridX = x;
                nodeArray[x, y].gridY = y;    
                //additional settings
                if (x == 0 || x == (gridSize_X -1)|| y == 0 || y == (gridSize_Y -1)) nodeArray[x, y].isEdgeNode = true;
            }
        }
    }

    public void ResetGrid()
    {
        for (int x = 0; x < gridSize_X; x++)
        {
            for (int y = 0; y < gridSize_Y; y++)
            {
                // Walkable is left untouched, so blocked cells survive a reset.
                nodeArray[x, y].isPath = false;
                nodeArray[x, y].isEndNode = false;
                nodeArray[x, y].isStartNode = false;
                //additional settings
                if (x == 0 || x == (gridSize_X - 1) || y == 0 || y == (gridSize_Y - 1)) nodeArray[x, y].isEdgeNode = true;
            }
        }
    }

    public void ApplyNodeData(Node[,] nodeData)
    {
        for (int x = 0; x < gridSize_X; x++)
        {
            for (int y = 0; y < gridSize_Y; y++)
            {
                // The source array must be at least as large as this grid; positions and edge
                // flags are not copied.
                nodeArray[x, y].walkable = nodeData[x, y].walkable;
                nodeArray[x, y].isEndNode = nodeData[x, y].isEndNode;
                nodeArray[x, y].isStartNode = nodeData[x, y].isStartNode;
                nodeArray[x, y].isPath = nodeData[x, y].isPath;
            }
        }
    }

    public Node GetNodeByPoint(Vector2 pos)
    {
        if ((pos.x < 0 || pos.x >= gridSize_X) || (pos.y < 0 || pos.y >= gridSize_Y))
        {
            return null;
        }
     
        // The cast truncates, so (2.7, 0.4) passes the check and returns node [2,0].
        return nodeArray[(int)pos.x, (int)pos.y];
   
    }

    public List<Node> GetNeighbours(Node node)
    {
        List<Node> neighbours = new List<Node>();
        // Only four offsets survive the skips, so a corner node gets two neighbours and an edge
        // node three.
        for (int x = -1; x <= 1; x++)
        {
            for (int y = -1; y <= 1; y++)
            {
                if (x == 0 && y == 0) continue;
                if (x != 0 && y != 0) continue; //Disallow diagonal pathing.

                int checkX = node.gridX + x;
                int checkY = node.gridY + y;

                if (checkX >= 0 && checkX < gridSize_X && checkY >= 0 && checkY < gridSize_Y)
                {
                    neighbours.Add(nodeArray[checkX, checkY]);
                }
            }
        }
        return neighbours;
    }


}
