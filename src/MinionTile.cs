/*
 * Tile asset type marking minion tiles, which TileGenerator picks by type.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "HexagonGame/Tiles/Minion Tile", fileName = "NewMinionTile",
                                                                                        order = 2)]
public class MinionTile : TileModel
{
}
