/*
 * Abomination tile whose shown power is DefaultPower plus a shared float value; for example 3 +
 * 2.5 shows "5.5".
 */
using UnityEngine;

[CreateAssetMenu(menuName = "HexagonGame/Tiles/Abomination Tile", fileName = "NewAbomination",
                                                                                        order = 0)]
public class AbominationTile : TileModel
{
    public FloatVariable AbominationCurrentPower;
    public override string DefaultPowerText => (DefaultPower + AbominationCurrentPower.Value).ToString();
}
