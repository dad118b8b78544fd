using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Owns the tile objects, the node grid and every generated route. Tiles sit at (x, -y), so grid y
/// grows downward on screen.
/// </summary>
public class Map : MonoBehaviour
{
    public bool isDebug = false;
    [HideInInspector]
    public float tileSize;
    public Grid grid;
    Gameplay gameplay;
    public int mapSize_X = 7;
    public int mapSize_Y = 7;
    public bool screenSize = false;
    public GameObject[,] tileArray;
    List<Pathfinding_Path> pathsGenerated = new List<Pathfinding_Path>();
    List<Tile> placementTiles;
    [HideInInspector]
    public float scaleMultiplier = 1.0f;

    private string savePrefix = string.Empty;

    /// <summary>
    /// The order matters. Tiles must exist before LoadMap, because path searches call back into
    /// RefreshTiles, which reads tileArray. CenterMap runs again after scaling because the scale
    /// changes the sprite bounds it measures.
    /// </summary>
    void Awake()
    {
        gameplay = GetComponent<Gameplay>();
        grid = new Grid();
        grid.Setup(mapSize_X, mapSize_Y);
        CreateTiles();
        if(!isDebug) LoadMap();
        CenterMap();
        ApplyMapScale();
        CenterMap();
        GridUtils.scaleMultiplier = scaleMultiplier;
        Debug.Log("MAP SETUP " + tileSize);
    }

    void CenterMap()
    {
        Vector2 mapSizeReal = GetMapBounds();
        Vector2 posCenter = transform.FindChild("Container").FindChild("Map").transform.position;
        // Shifts the map left by half its width and up by half its height so it is centred. For
        // example, 7 tiles of 1.0 give (-3.5, 3.5).
        posCenter.x = -(mapSizeReal.x/2);
        posCenter.y = (mapSizeReal.y/2);

        //As we want to centralize it in the actual gameplay part of the screen (not full)
        Vector2 fixedPosition = GameObject.Find("Game Screen Size").transform.GetChild(0).transform.localPosition; //Can't get it from the camera as this is running on awakke, but could run it on start to reduce load time.
        fixedPosition.y = -fixedPosition.y;
        posCenter += fixedPosition;
        
        transform.FindChild("Container").FindChild("Map").transform.localPosition = posCenter;
    }

    /// <summary>
    /// Fits the map width to the x scale of the first child of "Game Screen Size". The same factor
    /// is used on all three axes. For example, a width of 7 and a map of 7 tiles of 1.0 give a
    /// factor of 1.
    /// </summary>
    void ApplyMapScale()
    {
        Vector2 mapSizeReal = GetMapBounds();
        Vector2 UIScreenSize = new Vector2(1.0f, 1.0f);
        Vector2 screenSize = Camera.main.ViewportToWorldPoint(UIScreenSize);
        screenSize = GameObject.Find("Game Screen Size").transform.GetChild(0).transform.localScale;

        //Just do this once.
        float scale = (screenSize.x / mapSizeReal.x);
        scaleMultiplier = scale;

        for(int x = 0; x < grid.gridSize_X; x ++)
            {
                for (int y = 0; y < grid.gridSize_Y; y++)
                {
                    Tile currentTile = tileArray[x, y].GetComponent<Tile>();
                   currentTile.SetScale(new Vector3(scale, scale, scale));
                }
            }
        //Adjust the whole map.
        UpdateTilesPosition();
    }
    /// <summary>
    /// Uses the sprite width of tile [0,0] for both axes, so tiles are taken to be square. This
    /// also refreshes tileSize as a side effect.
    /// </summary>
    public Vector2 GetMapBounds()
    {
        tileSize = tileArray[0, 0].transform.GetChild(0).GetComponent<SpriteRenderer>().bounds.size.x;
        Vector2 mapSize = new Vector2(tileSize * mapSize_X, tileSize * mapSize_Y);
        return mapSize;
    }
    //------->CREATION TIME

    public Pathfinding_Path CreatePath(PathData pathData)
    {

        if (pathData.requiredPoints.Count > 0)
        {
            return CreateLongPath(pathData);
        }
        Pathfinding_Path path = new Pathfinding_Path();
        pathsGenerated.Add(path);
        path.SetupPath(pathData, grid, FoundPath, ErrorPath);
        return path;
    }
    PathLong CreateLongPath(PathData pathData)
    {

        PathLong path = new PathLong();
        pathsGenerated.Add(path);
        path.SetupPath(pathData, grid, FoundPath, ErrorPath);


        return path;
    }

    /// <summary>
    /// Builds a PathLong from the same data. SetupPath already runs one full search.
    /// </summary>
    PathLong ConvertPathToPathLong(Pathfinding_Path path)
    {
        PathLong newPath = new PathLong();
        path.RemovePath();
        newPath.SetupPath(path.pathData, grid, FoundPath, ErrorPath);

        return newPath;
    }

    /// <summary>
    /// Drops the route from the list and clears its tiles' isPath flags.
    /// </summary>
    public void DeletePath(Pathfinding_Path path) {
        path.RemovePath();
        pathsGenerated.Remove(path);
    }

    void FoundPath()
    {
        RefreshTiles();
    }

    /// <summary>
    /// A route that gained checkpoints after creation is replaced in its own slot by a PathLong.
    /// Tiles are refreshed once, after every route is searched again.
    /// </summary>
    public void UpdatePaths()
    {
        for(int i = 0 ; i< pathsGenerated.Count; i++)
        {
            if (pathsGenerated[i].pathData.requiredPoints.Count > 0 && pathsGenerated[i] as PathLong == null) {
                pathsGenerated[i] = ConvertPathToPathLong(pathsGenerated[i]);
            }
            pathsGenerated[i].UpdatePath();
        }
        RefreshTiles();
    }
    /// <summary>
    /// Returns the live list, not a copy.
    /// </summary>
    public List<Pathfinding_Path> GetPathsGenerated()
    {
        return pathsGenerated;
    }
    /// <summary>
    /// A failed search changes nothing on the map.
    /// </summary>
    void ErrorPath()
    {

    }
    //------->GENERATION TIME
    void CreateTiles()
    {
        tileArray = new GameObject[grid.gridSize_X, grid.gridSize_Y];
        for (int x = 0; x < grid.gridSize_X; x++)
        {
            for (int y = 0; y < grid.gridSize_Y; y++)
            {
                tileArray[x, y] = Instantiate(Resources.Load("Tile Prefab"), new Vector2(x, -y), Quaternion.identity) as GameObject;
                tileArray[x, y].transform.SetParent(transform.FindChild("Container/Map/Tiles").transform);
                tileArray[x, y].transform.localPosition = new Vector2(0.0f,0.0f);
                tileArray[x, y].GetComponent<Tile>().gridNode = grid.nodeArray[x, y];
                tileArray[x, y].GetComponent<Tile>().SetupClass();
            }
        }
        //Here we want to start the initial setup of our paths articulated by the grid.
        RefreshTiles();
        
    }
    //--->MOVEMENT
    public PlacementTile GetEmptyTilePlacement()
    {// This is almost like a checkpath with empty and not with an end goal!
        
        PlacementTile emptyTile = null;
        for (int y = 0; y < grid.gridSize_Y; y++)
        {
            if (emptyTile)break;
            for (int x = 0; x < grid.gridSize_X; x++)
            {
                if (emptyTile) break;
                Node node = grid.nodeArray[x,y];
                if (!node.isPath && gameplay.towerHandler.GetTowerAtPosition(new Vector2(x, y)) == null)
                {
                    emptyTile = tileArray[x, y].GetComponent<Tile>().placementTile.GetComponent<PlacementTile>();
                }
            }
        }

        return emptyTile;
    }
    //Shows/Hides the tiles in which the towers can be placed.
    public void ShowPlacementTiles()
    {
        // Hides the previous set first so tiles that are no longer valid do not stay shown.
        HidePlacementTiles();
        List<Tile> tiles = GetPlacementTiles();
        placementTiles = tiles;
        for (int i = 0; i < tiles.Count; i++)
        {
            tiles[i].ShowPlacementTile();
        }
    }
    public void HidePlacementTiles()
    {
        if (placementTiles != null)
        {
            for (int i = 0; i < placementTiles.Count; i++)
            {
                placementTiles[i].HidePlacementTile();
            }
        }
    }
    /// <summary>
    /// A non-path tile qualifies if it is empty, or if no tower is selected (occupied or not), or
    /// if it holds the selected tower.
    /// </summary>
    public List<Tile> GetPlacementTiles()
    {
        List<Tile> validlacementList = new List<Tile>();
        Node node;
        for (int x = 0; x < grid.gridSize_X; x++)
        {
            for (int y = 0; y < grid.gridSize_Y; y++)
            {
                node = grid.nodeArray[x, y];
                Tower pointTower = gameplay.towerHandler.GetTowerAtPosition(new Vector2(x, y));//Node exist and it does have a tower as reference
                Tower selectedTower = gameplay.towerHandler.selectedTower;
                if (!node.isPath) {
                    if (pointTower == null || selectedTower == null || selectedTower == pointTower) 
                    {
                    validlacementList.Add(tileArray[x, y].GetComponent<Tile>());
                    }
                }
            }
        }
        return validlacementList;
    }
    /// <summary>
    /// Hides every tile, not just the last shown set.
    /// </summary>
    public void HideTilePlacements()
    {
        for (int x = 0; x < grid.gridSize_X; x++)
        {
            for (int y = 0; y < grid.gridSize_Y; y++)
            {
               tileArray[x, y].GetComponent<Tile>().HidePlacementTile();
            }
        }
    }
    /// <summary>
    /// For example, tileSize 0.5 puts tile (2,3) at (1.0, -1.5). z is fixed at 1.0.
    /// </summary>
    void UpdateTilesPosition()
    {
        for (int x = 0; x < grid.gridSize_X; x++)
        {
            for (int y = 0; y < grid.gridSize_Y; y++)
            {
                tileSize = tileArray[0, 0].transform.GetChild(0).GetComponent<SpriteRenderer>().bounds.size.x;
                float fixedX = x * tileSize;
                float fixedY = -y * tileSize;
                
                tileArray[x, y].transform.localPosition = new Vector3(fixedX, fixedY,1.0f);
            }
        }
    }
    //---> UPDATE

    //Used to reset the map in case of need (Restart or switch scene).
    public void Reset()
    {
        pathsGenerated = new List<Pathfinding_Path>();
        grid.ResetGrid();
        RefreshTiles();
    }

    /// <summary>
    /// Path tiles take sprites from this list in scan order (x outer, y inner): the nth path tile
    /// met gets entry n. The list holds 31 entries; later path tiles get the sprite that their
    /// neighbours give.
    /// </summary>
    public void RefreshTiles()
    {
        Tile reference = tileArray[0, 0].GetComponent<Tile>();

        List <Sprite> newMaterials = new List<Sprite>();
        newMaterials.Add(reference.tile_id_TOPLEFT);
        newMaterials.Add(reference.tile_id_LEFT);
        newMaterials.Add(reference.tile_id_LEFT);
        newMaterials.Add(reference.tile_id_LEFT);
        newMaterials.Add(reference.tile_id_BOTTOMLEFT);

        newMaterials.Add(reference.tile_id_LEFT_START);
        newMaterials.Add(reference.tile_id_TOP);
        newMaterials.Add(reference.tile_id_BOTTOM);
        newMaterials.Add(reference.tile_id_BOTTOM);
        newMaterials.Add(reference.tile_id_TOP);
        newMaterials.Add(reference.tile_id_LEFT_END);
        newMaterials.Add(reference.tile_id_BOTTOM);
        newMaterials.Add(reference.tile_id_BOTTOM);
        newMaterials.Add(reference.tile_id_TOP);
        newMaterials.Add(reference.tile_id_TOP);
        newMaterials.Add(reference.tile_id_BOTTOM);
        newMaterials.Add(reference.tile_id_BOTTOM);
        newMaterials.Add(reference.tile_id_TOP);

        newMaterials.Add(reference.tile_id_TOPRIGHT);
        newMaterials.Add(reference.tile_id_RIGHT);
        newMaterials.Add(reference.tile_id_BOTTOMRIGHT);
        newMaterials.Add(reference.tile_id_BOTTOM);
        newMaterials.Add(reference.tile_id_TOP);
        newMaterials.Add(reference.tile_id_BOTTOM);
        newMaterials.Add(reference.tile_id_TOPRIGHT);
        newMaterials.Add(reference.tile_id_RIGHT);
        newMaterials.Add(reference.tile_id_RIGHT);
        newMaterials.Add(reference.tile_id_RIGHT);
        newMaterials.Add(reference.tile_id_RIGHT);
        newMaterials.Add(reference.tile_id_RIGHT);
        newMaterials.Add(reference.tile_id_BOTTOMRIGHT);
        //We do want to check all path nodes, so every node is highlighted (even intersections)
        int count = 0;
        for (int x = 0; x < grid.gridSize_X; x ++)
        {
            for (int y = 0; y < grid.gridSize_Y; y ++)
            {
                reference = tileArray[x, y].GetComponent<Tile>();
                // Every tile is reset to white before DrawMap applies the debug colours.
                reference.SetColor(Color.white);

                string placeID = GetTilePlaceID(reference);
                Sprite currentMaterial = reference.tile_id_MIDDLE;
                //Top and right, bottom and left!
                if (placeID == "0110") { currentMaterial = reference.tile_id_BOTTOMLEFT; }
                if (placeID == "1100") { currentMaterial = reference.tile_id_BOTTOMRIGHT; }
                if (placeID == "0011") { currentMaterial = reference.tile_id_TOPLEFT; }
                if (placeID == "1001") { currentMaterial = reference.tile_id_TOPRIGHT; }
                if (placeID == "0101") { currentMaterial = reference.tile_id_LEFT; }
                if (placeID == "1010" || placeID == "0010") { currentMaterial = reference.tile_id_BOTTOM; }
              
                if (reference.gridNode.isPath)
                {
                    reference.SetMaterial(count < newMaterials.Count ? newMaterials[count] : currentMaterial);

                    count++;
                }
                else
                {
                    reference.SetMaterial(reference.tile_id_MIDDLE);
                }
            }
        }

        DrawMap();
    }
    /// <summary>
    /// Builds four characters for left (x-1), y-1, right (x+1) and y+1. A non-path tile always
    /// gives "0000". For example, a path tile with path on its left and right gives "1010".
    /// </summary>
    string GetTilePlaceID(Tile tile)
    {
        Vector2 currentNodePosition = new Vector2(tile.gridNode.gridX, tile.gridNode.gridY);

        Node neighbour1 = grid.GetNodeByPoint(new Vector2(currentNodePosition.x - 1, currentNodePosition.y));
        Node neighbour2 = grid.GetNodeByPoint(new Vector2(currentNodePosition.x + 1, currentNodePosition.y));
        Node neighbour3 = grid.GetNodeByPoint(new Vector2(currentNodePosition.x, currentNodePosition.y + 1));
        Node neighbour4 = grid.GetNodeByPoint(new Vector2(currentNodePosition.x, currentNodePosition.y-1));

        char[] placeID = "0000".ToCharArray();

        if (tile.gridNode.isPath)
        {
            if (isNodePath(neighbour1)) { placeID[0] = '1'; }
            if (isNodePath(neighbour4)) { placeID[1] = '1'; }
            if (isNodePath(neighbour2)) { placeID[2] = '1'; }
            if (isNodePath(neighbour3)) { placeID[3] = '1'; }
        }
        return placeID[0].ToString() + placeID[1].ToString() + placeID[2].ToString() + placeID[3].ToString();
    }
   //A null node will return a false, so we set a valid out grid null node. Just that.
   bool isNodePath(Node node)
    {
        //Node is not inside the grid.
        if (node == null) return false;

        return node.isPath;
    }

    /// <summary>
    /// Colours are applied only when isDebug is set. Start and end are checked after path, so green
    /// and red win.
    /// </summary>
    public void DrawMap()
    {
        Color curColor = new Color32((byte)Random.Range(50, 255), (byte)Random.Range(50, 255), (byte)Random.Range(50, 255), (byte)255);

        for (int index = 0; index < pathsGenerated.Count; index++)
        {
            curColor = new Color32((byte)Random.Range(50, 255), (byte)Random.Range(50, 255), (byte)Random.Range(50, 255), (byte)255);
            for (int x = 0; x < grid.gridSize_X; x++)
            {
                for (int y = 0; y < grid.gridSize_Y; y++)
                {
                    if (!isDebug) { continue; }
                    if (grid.nodeArray[x, y].isPath)
                    {
                        curColor = new Color32(139, 126, 81, 120);
                        tileArray[x, y].GetComponent<Tile>().SetColor(curColor);
                    }
                    if (grid.nodeArray[x, y].isStartNode)
                    {
                        tileArray[x, y].GetComponent<Tile>().SetColor(Color.green);
                    }
                    if (grid.nodeArray[x, y].isEndNode)
                    {
                        tileArray[x, y].GetComponent<Tile>().SetColor(Color.red);
                    }
                }
            }
        }
   
    }

    //Saving
    public void SaveMap()
    {
        savePrefix = "Assets/Resources/Map Data/level_01_";
        string gridNodeData = ";";
        for (int x = 0; x < grid.gridSize_X; x++)
        {
            for (int y = 0; y < grid.gridSize_Y; y++)
            {
              
                gridNodeData += JsonUtility.ToJson(grid.nodeArray[x, y]);

                gridNodeData += ";";
            }
        }
        SaveJson("gridNodes", gridNodeData);

        string pathData = ";";
        for (int i =0; i< pathsGenerated.Count; i++)
        {
            pathData += pathsGenerated[i].toJson();
            pathData += ";";
        }
        SaveJson("pathData", pathData);
    }

    void SaveJson(string fileName, string json)
    {

        System.IO.File.WriteAllText(savePrefix + fileName + ".json", string.Empty); //This Clears the file from previous content
        //Actually get the data as a Json File
        System.IO.StreamWriter writer = System.IO.File.CreateText(savePrefix + fileName +".json");
        // WriteLine adds a trailing newline. The route loader strips whitespace to cope with it.
        writer.WriteLine(json);
        writer.Close();
    }

    /// <summary>
    /// The node file must hold exactly mapSize_X * mapSize_Y records.
    /// </summary>
    public void LoadMap()
    {
        TextAsset txtAsset = (TextAsset)Resources.Load<TextAsset>("Map Data/level_01_gridNodes");
        string jsonString = txtAsset.text;
        //First Parser object
        Node[,] nodeMap = new Node[mapSize_X, mapSize_Y];
        int x = 0; //Grid X
        int grab_col_start = 0;

        int y = 0;
        int grab_col_end = 0;

        do {

            // Remove the current substring from the string to parse and find the start point
            grab_col_start = jsonString.IndexOf(";")+1;

            //The + 1 is so that the last char of the previous row is not computed.
            //The -1 is so that the last char of this row is not computed.
            grab_col_end = jsonString.IndexOf(";", grab_col_start);

            // The string always starts at a ';', so the start is 1 and the end index minus 1 is
            // the record length. For example, ";{a};{b};" gives start 1, end 4, length 3 ("{a}").
            // It then becomes ";{b};".
            nodeMap[x, y] = JsonUtility.FromJson<Node>(jsonString.Substring(grab_col_start, grab_col_end - 1));
            jsonString = jsonString.Substring(grab_col_end);
            y++;
            if (y == mapSize_Y)
            {
                x++;
                y = 0;
            }
        } while (x < mapSize_X);


        TextAsset txtAsset2 = (TextAsset) Resources.Load<TextAsset>("Map Data/level_01_pathData");
        string pathString = txtAsset2.text;
        List<PathData> pathDataArray = new List<PathData>();
        grab_col_start = 0;
        grab_col_end = 0;
       
        // Removing whitespace leaves exactly ";" after the last record, which is the loop's stop
        // condition.
        pathString = System.Text.RegularExpressions.Regex.Replace(pathString, @"\s+", "");

        // A level saved with no paths holds only ";".
        while (pathString.Length > 1) {

            // Remove the current substring from the string to parse and find the start point
            grab_col_start = pathString.IndexOf(";")+1;

            //The + 1 is so that the last char of the previous row is not computed.
            //The -1 is so that the last char of this row is not computed.
            grab_col_end = pathString.IndexOf(";", grab_col_start);
            pathDataArray.Add(JsonUtility.FromJson<PathData>(pathString.Substring(grab_col_start, grab_col_end-1)));

            pathString = pathString.Substring(grab_col_end);
        }
        
        //Start process, first get everything we got on our maps.
        for (int i = 0; i< pathDataArray.Count; i ++)
        {
            CreatePath(pathDataArray[i]);
        }
        //Then we push the node data into the grid
        grid.ApplyNodeData(nodeMap);
        //Then we refresh the enemy paths
        UpdatePaths();
    }
}
