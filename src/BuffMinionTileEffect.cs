/*
 * Effect that adds Amount to a tile's Power. The Amount can be overridden remotely by asset name.
 * The TileView overload also plays the view's bounce. The GameState overload also adds Amount to
 * the leaderboard when the current player is the user. The activation impact sums a per-target
 * value over the filtered targets.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "HexagonGame/Effects/Buff Tile Effect", fileName = "BuffTileEffect")]
public class BuffMinionTileEffect : EffectModel
{
	public int Amount;

	void OnEnable ()
	{
		StringId = this.name;
		Amount = RemoteSettings.GetInt (StringId, Amount);
	}

	public override void Resolve (RuntimeTile tile)
	{
		tile.Power += Amount;
	}

	public override void Resolve(TileView tileView)
	{
		Resolve (tileView.RuntimeTile);
		tileView.BounceTextAndAnimation ();
	}

	public override void Resolve (RuntimeTile tile, GameState state)
	{
		Resolve (tile);
		if (state.CurrentPlayer.RuntimePlayer.IsUser) {
			Leaderboard.Increment (Amount);
		}
	}
		
	protected override float CalcImpactEffect (RuntimeTile tile, PlayerState player, PlayerState opponent, PoolTileState poolState, BoardState board, bool isAtBottomPool)
	{
		return Amount;
	}


	public override float CalcImpactWhenActivateEffect (RuntimeTile tile, PlayerState player, PlayerState opponent, PoolTileState poolState,
		BoardState board, bool isAtBottomPool)
	{
		float impact = 0;
		float bonus = 0.5f;
		// Targets are chosen in three steps: first by ownership, then narrowed to MinionTile
		// models, then resolved against the Target pattern around this tile's position.
		List<RuntimeTile> targets = TargetsResolver.ApplyOwnershipFilter (player, opponent, this);

		if (this != null) {
			targets = targets.FindAll (x => x.TileModel is MinionTile);
		}

		targets = TargetsResolver.GetFinalTargets (Target, tile.BoardPosition, targets);

		// Each target contributes Amount plus a 0.5 bonus. Example: Amount 2 with three targets
		// gives 7.5; with no targets the result is 0.
		for(int i = 0; i < targets.Count; i++)
		{
			RuntimeTile target = targets[i];
			impact += CalcImpactEffect (target, player, opponent, poolState, board, isAtBottomPool);
			impact += bonus;
		}
		return impact;
	}
}
