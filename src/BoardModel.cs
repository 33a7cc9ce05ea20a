/*
 * Board settings asset: grid size, rings around the centre, per-turn picks and power buff, and
 * ring tile models.
 */
using UnityEngine;
[CreateAssetMenu(menuName = "HexagonGame/Board/Board", fileName = "New Board", order = 1)]
public class BoardModel : ScriptableObject
{
    public int NumColumns;
    public int NumRows;
    public int LayerQuantity;
    public int HowMuchPowerWillBuffEachTime;
    public int HowManyPicksEachTurn;
    public TileModel[] FogLayers = null;
    public int Level;
    public Vector2 CenterTilePosition;
}
