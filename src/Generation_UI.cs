/*
 * Builds a debug map at startup and keeps asking it for random paths until one is long enough,
 * then lets the user edit the selected path live. Start adds the Map component, shares it through
 * GridUtils and makes the first path. Each attempt resets the map and re-reads its pathsGenerated
 * list before requesting a path. Start and end sit on different kinds of map edge, with at most
 * one interior point the path must pass through. Arrow keys pick a path by pathID, mouse clicks
 * edit it, and every edit ends with map.UpdatePaths.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Random = UnityEngine.Random;

public class Generation_UI : MonoBehaviour {
    private Map map;

    private int pathID = 0;
    private List<Pathfinding_Path> pathsGenerated;
    private Pathfinding_Path generationPath;
    /// <summary>
    /// A generated path is accepted only with more than this many nodes, so at least 6.
    /// </summary>
    private int minPathNodes = 5;

    void Start()
    {
        map = gameObject.AddComponent<Map>();
        map.isDebug = true;
        
        GridUtils.map = map;

        CreateNewPath();
    }
	
    public void CreateNewPath() {
        ResetGrid();
        
        PathData generatedPathData = GenerateRandomPathData();
        Pathfinding_Path generatedPath = map.CreatePath(generatedPathData);

        // Retries from a reset grid until the path is non-null, has a node list and holds more
        // than minPathNodes nodes.
        while (generatedPath == null || generatedPath.GetPathNodes() == null || generatedPath.GetPathNodes().Count <= minPathNodes) {
            ResetGrid();
            generatedPathData = GenerateRandomPathData();
            generatedPath = map.CreatePath(generatedPathData);
        }

        map.DrawMap();
        Debug.Log("Create New Path");
    }

	private void ResetGrid() {
		map.Reset();
		pathsGenerated = map.GetPathsGenerated();
	}

	private PathData GenerateRandomPathData() {
		int unitDistance    = 0;
        int minUnitDistance = 5;
		PathData generatedPathData = new PathData();
		
		Vector2 startingPos = Vector2.zero;
		Vector2 endPos = Vector2.zero;

		// Both points are redrawn until their Manhattan distance is at least 5, e.g. start (3,0)
		// and end (0,7) give 3+7=10 and pass, while (2,0) and (0,1) give 3 and retry.
		do {
			// Generates randomized start + end positions
			bool isHorizontal = (Random.Range(1, 3) == 2);
			
			// Random.Range(1, 3) yields 1 or 2, so each edge pairing is picked half the time.
			if (isHorizontal) {
				startingPos = GenerateEdgePos("Horizontal");
				endPos      = GenerateEdgePos("Vertical");
			}
			else {
				startingPos = GenerateEdgePos("Vertical");
                endPos      = GenerateEdgePos("Horizontal");
			}

			// calculates the mathematical distance between the two points in unit distance
			unitDistance = (int) Mathf.Abs(endPos.y - startingPos.y) + (int) Mathf.Abs(endPos.x - startingPos.x);
			
		} while (unitDistance < minUnitDistance);

		// Sets PathData's Positions
		generatedPathData.startPos = startingPos;
		generatedPathData.endPos   = endPos;
		
		// Generates n amount of required points for the path to pass through
		int pointsNeeded                = Random.Range(0, 2);
		// Random.Range(0, 2) yields 0 or 1, so a path gets at most one required point.
		generatedPathData.requiredPoints = GenerateRequiredPoints(pointsNeeded);

		return generatedPathData;
	}

	private Vector2 GenerateEdgePos(string side = "Horizontal") {
		int randomXPos = Random.Range(1, map.mapSize_X);
		int randomYPos = Random.Range(1, map.mapSize_Y);

		bool isHorizontal = side == "Horizontal";

		// Horizontal means the top or bottom row (y 0 or mapSize_Y-1) at any column; otherwise the
		// left or right column at any row.
		if (isHorizontal) {
			randomXPos = Random.Range(0, map.mapSize_X);
            randomYPos = 0;
			if (Random.Range(1, 3) == 2) {
				randomYPos = map.mapSize_Y-1;
			}
		}
		else { 
			randomYPos = Random.Range(0, map.mapSize_Y);
            randomXPos = 0;
			if (Random.Range(1, 3) == 2) {
				randomXPos = map.mapSize_X-1;
			}
		}
		return new Vector2(randomXPos, randomYPos);
	}

	private List<Vector2> GenerateRequiredPoints(int pointsNeeded) {
		var requiredPoints = new List<Vector2>();

		for (int i = 0; i < pointsNeeded; i++) {
			Vector2 pos = GenerateMapPos();
			while (requiredPoints.IndexOf(pos) > -1)
            {
                pos = GenerateMapPos();
            }

            requiredPoints.Add(pos);
        }

        return requiredPoints;
	}
	
	private Vector2 GenerateMapPos() {
		// Integer Random.Range excludes its upper bound, so coordinates run from 1 to size-1 and
		// never fall on row or column 0.
		int xPos = Random.Range(1, map.mapSize_X);
		int yPos = Random.Range(1, map.mapSize_Y);
		return new Vector2(xPos, yPos);
	}
    
	private void DeletePath() {
		// Does nothing when pathID is past the end of the list or its entry is null; after
		// deleting, the selection steps back one, clamped at 0.
		if (pathID >= pathsGenerated.Count || pathsGenerated[pathID] == null) { return; }
		map.DeletePath(pathsGenerated[pathID]);
		pathID--;
		if (pathID < 0) {
			pathID = 0;
		}
		map.UpdatePaths();
	}

	private void Update() {
		if (Input.GetKeyUp(KeyCode.LeftArrow)) {
			pathID--;
			if (pathID < 0) {
				pathID = 0;
			}
		}

		// The right arrow stops at the last path.
		if (Input.GetKeyUp(KeyCode.RightArrow) && pathID < pathsGenerated.Count - 1) {
			pathID++;
		}

		if (Input.GetKeyUp(KeyCode.Escape)) {
			DeletePath();
		}

		if (Input.GetMouseButtonUp(0)) {
			OnClick(Camera.main.ScreenToWorldPoint(Input.mousePosition), 0);
		}
		
		if (Input.GetMouseButtonUp(1)) {
			OnClick(Camera.main.ScreenToWorldPoint(Input.mousePosition), 1);
		}
		
		if (Input.GetMouseButtonUp(2)) {
			OnClick(Camera.main.ScreenToWorldPoint(Input.mousePosition), 2);
		}
		
		if (Input.GetKeyUp(KeyCode.S)) {
			map.SaveMap();
		}
    }
	
	private void OnClick(Vector2 mousePosition, int clickID = -1) {
		// The world point is snapped to grid cells and truncated before the bounds check, so the
		// indices below stay in range.
		mousePosition = GridUtils.PosToGridPos(mousePosition);
		var xPos = (int)mousePosition.x;
		var yPos = (int)mousePosition.y;

		if(GridUtils.PosOutOfBounds(mousePosition)) { return; }

		if (clickID == 2) {
			if(map.grid.nodeArray[xPos,yPos].isEndNode || map.grid.nodeArray[xPos,yPos].isStartNode) { return; }
		}

		// Move Start
		if(clickID == 0 && pathID < pathsGenerated.Count) {
			// The old start cell's isStartNode flag is cleared before the start moves.
			map.grid.nodeArray[(int)pathsGenerated[pathID].pathData.startPos.x, (int)pathsGenerated[pathID].pathData.startPos.y].isStartNode = false;
			pathsGenerated[pathID].pathData.startPos = new Vector2(xPos, yPos);
		}

		// Move End / Toggle Required Point
		if (clickID == 1 && pathID < pathsGenerated.Count) {
			// Holding left Control moves the end point; otherwise the click removes the cell from
			// the required points if present, or adds it if it is walkable and neither start nor
			// end.
			if (Input.GetKey(KeyCode.LeftControl)) {
				map.grid.nodeArray[(int)pathsGenerated[pathID].pathData.endPos.x, (int)pathsGenerated[pathID].pathData.endPos.y].isEndNode = false;
				pathsGenerated[pathID].pathData.endPos = new Vector2(xPos, yPos);
			}
			else if (pathsGenerated[pathID].pathData.requiredPoints.IndexOf(new Vector2(xPos, yPos)) > -1) {
				pathsGenerated[pathID].pathData.requiredPoints.RemoveAt(pathsGenerated[pathID].pathData.requiredPoints.IndexOf(new Vector2(xPos, yPos)));
			}
			else if (!map.grid.nodeArray[xPos, yPos].isStartNode && !map.grid.nodeArray[xPos, yPos].isEndNode && map.grid.nodeArray[xPos, yPos].walkable) {
				pathsGenerated[pathID].pathData.requiredPoints.Add(new Vector2(xPos, yPos));
			}
		}

		// Toggle Debug Block
		if(clickID == 2) {
			map.grid.nodeArray[xPos, yPos].walkable = !map.grid.nodeArray[xPos, yPos].walkable;
		}

		map.UpdatePaths();
	}
}
