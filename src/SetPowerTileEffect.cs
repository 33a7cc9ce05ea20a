/*
 * Overwrites a target tile's Power with Amount, which a remote setting keyed by the asset name can
 * override, and scores that overwrite by ownership. It never touches the leaderboard.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "HexagonGame/Effects/Set Power Tile Effect",
	fileName = "SetPowerTileEffect", order = 0)]
public class SetPowerTileEffect : ClassEffectModel
{
    public int Amount;

    #region Overrides

    private void OnEnable()
    {
        StringId = name;
        Amount = RemoteSettings.GetInt(StringId, Amount);
    }

    public override void Resolve(RuntimeTile tile)
    {
        tile.Power = Amount;
    }

    public override void Resolve(TileView tileView)
    {
        Resolve(tileView.RuntimeTile);
        tileView.UpdateViewData();
    }

    public override void Resolve(RuntimeTile tile, GameState state)
    {
        Resolve(tile);
    }

    protected override float CalcImpactEffect(RuntimeTile affected, PlayerState player, PlayerState opponent,
                                              PoolTileState poolState, BoardState board, bool isAtBottomPool)
    {
        var playerBoard   = player.PlayerBoard;
        var opponentBoard = opponent.PlayerBoard;

        var impact = 0;
        // A positive diff means a gain for the tile; for example, Amount 2 on Power 6 gives -4.
        var diff = Amount - affected.Power;

        var isOwnedByPlayer     = playerBoard.Exists(x => x.BoardPosition.IsEqual(affected.BoardPosition));
        var isOwnedByOpponent   = opponentBoard.Exists(x => x.BoardPosition.IsEqual(affected.BoardPosition));

        // Own tiles score diff and opponent tiles its negation, so that case scores 4 on an
        // opponent tile and -4 on an own tile. A tile on neither board scores 0, and the player's
        // board takes precedence if both list the tile.
        if (isOwnedByPlayer)
        {
	        impact += diff;

        }
        else if (isOwnedByOpponent)
        {
	        impact -= diff;
        }

        return impact;
    }

    #endregion
}
