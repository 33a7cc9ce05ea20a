/*
 * Tile asset type marking class tiles; it adds nothing to TileModel but its type.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "HexagonGame/Tiles/Class Tile", fileName = "NewClassTile",
                                                                                     order = 1)]
public class ClassTile : TileModel
{

}
