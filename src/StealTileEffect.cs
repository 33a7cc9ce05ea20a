/*
 * Moves a target tile from the opponent's board to the current player's and rates stealing it. The
 * RuntimeTile and TileView overloads do nothing.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(menuName = "HexagonGame/Effects/Steal Tile Effect",
	fileName = "StealTileEffect", order = 0)]
public class StealTileEffect : ClassEffectModel
{
    public override void Resolve(RuntimeTile tile, GameState state)
    {
        state.CurrentPlayer.PlayerBoard.Add(tile);
        state.CurrentOpponent.PlayerBoard.Remove(tile);

	    if (state.CurrentPlayer.RuntimePlayer.IsUser)
	    {
		    Leaderboard.Increment();
	    }
    }

    public override void Resolve(TileView tileView)
    {
        
    }

    public override void Resolve(RuntimeTile tile)
    {
        
    }

    #region Overrides

    protected override float CalcImpactEffect(RuntimeTile affected, PlayerState player, PlayerState opponent,
                                              PoolTileState poolState, BoardState board, bool isAtBottomPool)
    {
        var percentage = 1.5f;
        var greatValue = 9.0f;
        // The opponent board must not be empty, because Max throws on an empty sequence.
        var max = opponent.PlayerBoard.Max(x => x.Power);
        // When the opponent's strongest tile exceeds 9 and is temporary, the factor is 0.3 times
        // its TimeUntilDie, so 3 gives 0.9. A permanent one keeps 1.5, and otherwise the factor is
        // 1.
        if (max > greatValue)
        {
            var worst = opponent.PlayerBoard.Find(x => x.Power == max);
            if (worst.TimeUntilDie != (int)TemporalType.Permanent)
            {
              percentage = 0.3f * worst.TimeUntilDie;
            }
        }
        else
        {
            percentage = 1f;
        }

        // The result is truncated toward zero; for example, Power 10 at a factor of 0.9 gives 9.
        var impact = (int)(affected.Power * percentage);
        return impact;
    }

    #endregion
}
