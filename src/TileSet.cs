/*
 * Serializable group of eleven sprite references that Unity can show and fill in the inspector
 * when the group is held in a serialized field.
 */
using UnityEngine;

[System.Serializable]
public class TileSet {

    public Sprite tile_id_LEFT_START;
    public Sprite tile_id_LEFT_END;
    public Sprite tile_id_TOP;
    public Sprite tile_id_BOTTOM;
    public Sprite tile_id_LEFT;
    public Sprite tile_id_RIGHT;
    public Sprite tile_id_TOPLEFT;
    public Sprite tile_id_TOPRIGHT;
    public Sprite tile_id_BOTTOMLEFT;
    public Sprite tile_id_BOTTOMRIGHT;
    public Sprite tile_id_MIDDLE;
}
