/*
 * Tile asset type for empty cells, adding nothing to TileModel.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "HexagonGame/Tiles/EmptyTile", fileName = "NewEmptyTile",
																					 order = 1)]

public class EmptyTile : TileModel
{
}
