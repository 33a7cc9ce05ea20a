/*
 * A destroy effect rated by its single best target instead of by the sum. Its activation impact is
 * the largest per-target score with no drawFactor, and destroy-effect targets get no bonus.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "HexagonGame/Effects/Destroy Tile Wizard Effect",
    fileName = "DestroyTileEffect", order = 0)]
public class DestroyTileWizardEffect : DestroyTileEffect
{
    #region API

    public override float CalcImpactWhenActivateEffect(RuntimeTile affected, PlayerState player, PlayerState opponent,
                                                       PoolTileState poolState, BoardState board, bool isAtBottomPool)
    {
       
        // Starting at zero means that absent or all-negative targets score 0; scores of 2, 7 and 4
        // give 7.
        var impact        = 0.0f;

        var finalTargets = TargetsResolver.ApplyOwnershipFilter(player, opponent, this);
        finalTargets = TargetsResolver.GetFinalTargets(Target, affected.BoardPosition, finalTargets);

        for (var i = 0; i < finalTargets.Count; ++i)
        {
            var tile      = finalTargets[i];
            var curImpact = CalcImpactEffect(tile, player, opponent, poolState, board, isAtBottomPool);
            if (impact < curImpact)
            {
                impact = curImpact;
            }
        }
        return impact;
    }

    #endregion

    #region Overrides

    /// <summary>
    /// Abominations keep their own effect's activation score; every other tile, including
    /// unactivated destroy tiles, counts as its Power.
    /// </summary>
    protected override float CalcAffectedDestroyImpact(RuntimeTile tile, PlayerState player, PlayerState opponent,
                                                       PoolTileState poolState, BoardState board)
    {
        if (tile.TileModel is AbominationTile)
        {
            return tile.TileModel.Effect.CalcImpactWhenActivateEffect(tile, player, opponent,
                                                                      poolState, board, false);
        }
        
        return tile.Power;
    }

    #endregion
}
