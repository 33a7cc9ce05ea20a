/*
 * Changes a target tile's Power by a fixed Amount, which a remote setting can override, and rates
 * that change for move evaluation. The GameState overload also credits the leaderboard when the
 * user acted.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "HexagonGame/Effects/Class Buff Tile Effect",
	fileName = "ClassBuffTileEffect", order = 0)]
public class ClassBuffTileEffect : ClassEffectModel
{
    public int Amount;

    #region Overrides

    private void OnEnable()
    {
        StringId = name;
        // The remote setting is keyed by the asset name; when no remote value exists, the
        // serialized Amount is kept.
        Amount   = RemoteSettings.GetInt(StringId, Amount);
    }

    public override void Resolve(RuntimeTile tile)
    {
        tile.Power = tile.Power + Amount;
    }

    public override void Resolve(TileView tileView)
    {
        Resolve(tileView.RuntimeTile);
        tileView.BounceTextAndAnimation();
    }

    public override void Resolve(RuntimeTile tile, GameState state)
    {
        Resolve(tile);
	    // Only the user's turns count toward the leaderboard.
	    if (state.CurrentPlayer.RuntimePlayer.IsUser)
	    {
		    Leaderboard.Increment(Amount);
	    }
    }

    protected override float CalcImpactEffect(RuntimeTile affected, PlayerState player, PlayerState opponent,
                                              PoolTileState poolState, BoardState board, bool isAtBottomPool)
    {
        var impactValue = 0;
        // A debuff scores only on an opponent tile and a buff only on an own tile, both as a
        // positive magnitude. For example, Amount -2 on an opponent tile gives 2, and on an own
        // tile gives 0.
        if (Amount < 0)
        {
            var opponentBoard = opponent.PlayerBoard;
            if (opponentBoard.Exists(x => x.BoardPosition.IsEqual(affected.BoardPosition)))
            {
                impactValue = (-Amount);
            }
        }
        else
        {
            var playerBoard = player.PlayerBoard;
            if (playerBoard.Exists(x => x.BoardPosition.IsEqual(affected.BoardPosition)))
            {
                impactValue = Amount;
            }
        }
        return impactValue;
    }

    #endregion
}
