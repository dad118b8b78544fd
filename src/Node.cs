using UnityEngine;

//CAN'T EXTEND MONOBEHAVIOUR AS IT WOULD LEAD TO NODE CORRUPTION DURING PLAY MODE
public class Node
{
	//Bool variables and behaviours
	public bool isPath = false;
	public bool walkable = true;
	public bool isEdgeNode = false;
	//Position data and stuff
	public int gridX;
	public int gridY;
	//Pathfinding variables and stuff
	public Node parent;

    //Extra target to impose
	public bool isStartNode;
	public bool isEndNode;
	public int gCost; //Cost from start 
	public int hCost; //Distance from end

	/// <summary>
	/// gCost and hCost are not cleared between searches. FindPath overwrites them when a node first
	/// enters the open set.
	/// </summary>
	public int fCost{ get { return gCost + hCost;}}

}
