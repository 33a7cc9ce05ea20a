/*
 * Empties target tiles, removes them from both players' boards and scores candidate targets for
 * move evaluation. Only the GameState overload changes state: Resolve(RuntimeTile) does nothing,
 * so the TileView overload only plays the view's destroy effect.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "HexagonGame/Effects/Destroy Tile Effect",
	fileName = "DestroyTileEffect", order = 0)]
public class DestroyTileEffect : ClassEffectModel
{
    public override void Resolve(RuntimeTile tile, GameState state)
    {
        tile.ResetToEmpty();
        // The tile is removed from both boards because its owner is not checked.
        state.CurrentPlayer.PlayerBoard.Remove(tile);
        state.CurrentOpponent.PlayerBoard.Remove(tile);

	    if (state.CurrentPlayer.RuntimePlayer.IsUser)
	    {
		    Leaderboard.Increment();
	    }

    }

    public override void Resolve(TileView tileView)
    {
	    Resolve(tileView.RuntimeTile);
	    tileView.OnDestroyEffect();
    }

    public override void Resolve(RuntimeTile tile)
    {

    }

    #region Overrides

    protected override float CalcImpactEffect(RuntimeTile affected, PlayerState player, PlayerState opponent,
                                              PoolTileState poolState, BoardState board, bool isAtBottomPool)
    {
        return CalcAffectedDestroyImpact(affected, player, opponent, poolState, board);
    }

    protected virtual float CalcAffectedDestroyImpact(RuntimeTile tile, PlayerState player, PlayerState opponent,
                                                      PoolTileState poolState, BoardState board)
    {
        // An unactivated tile carrying a destroy effect, subclasses included, is worth 5 plus its
        // Power, so Power 3 gives 8. Once activated, it falls through to plain Power.
        if (tile.TileModel.Effect is DestroyTileEffect)
        {
            if (!tile.IsActivated)
            {
                return 5.0f + tile.Power;
            }
        }
		else if (tile.TileModel is AbominationTile)
	    {
            // An abomination is worth what its own effect would score if activated now, not
            // counted as at the bottom pool.
            return tile.TileModel.Effect.CalcImpactWhenActivateEffect(tile, player, opponent,
                                                                      poolState, board, false);
        }

        return tile.Power;
    }

    #endregion
}
