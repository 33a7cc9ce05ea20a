/*
 * Asset holding a pool's level, which the client uses to hide slots, and its price.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "HexagonGame/Pool Tile")]
public class PoolTileModel : ScriptableObject
{
    public int Level;
    public int Price;
}
