/*
 * Component with three public flags for walkability, start and end positions.
 */
using UnityEngine;

public class NodeData : MonoBehaviour {

    public bool isWalkable = false;
    public bool isStartPos = false;
    public bool isEndPos = false;

    void Start ()
    {
	
	}

    void Update ()
    {
	
	}
}
