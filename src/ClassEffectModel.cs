/// <summary>
/// Sums the per-target impacts that subclasses compute for the tiles an effect would hit. The
/// targets are filtered by ownership and then by target shape around the activating tile, and a
/// constant drawFactor is added.
/// </summary>
public abstract class ClassEffectModel : EffectModel
{
    protected float drawFactor = 0.85f;

    protected ClassEffectModel()
    {

    }

    #region API

    public override float CalcImpactWhenActivateEffect(RuntimeTile tile, PlayerState player, PlayerState opponent,
                                                       PoolTileState poolState, BoardState board, bool isAtBottomPool)
    {
        var impact       = 0.0f;
        var finalTargets = TargetsResolver.ApplyOwnershipFilter(player, opponent, this);
        finalTargets = TargetsResolver.GetFinalTargets(Target, tile.BoardPosition, finalTargets);

        for (var i = 0; i < finalTargets.Count; ++i)
        {
            var affected = finalTargets[i];
            impact += CalcImpactEffect(affected, player, opponent, poolState, board, isAtBottomPool);
        }

        // The draw factor is added even with no targets: two targets scoring 2 and 3 give 5.85,
        // and none gives 0.85.
        impact += drawFactor;
        return impact;
    }

    #endregion
}
