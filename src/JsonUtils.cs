using UnityEngine;

public class JsonUtils : MonoBehaviour {

	
	// Use this for initialization
	void Start () {
	
	}

    // Update is called once per frame
    void Update () {
	
	}

    /// <summary>
    /// Serializes only pathData, the same as Pathfinding_Path.toJson.
    /// </summary>
    public static string SavePathToJson(Pathfinding_Path path)
    {
        //Return new Json String.
        string savejson = JsonUtility.ToJson(path.pathData);
        return savejson;
    }
}
