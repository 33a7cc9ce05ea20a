/*
 * ScriptableObject effect that raises a shared power counter and sets a tile's power to the
 * running total. Amount can be overridden by remote settings keyed by the asset's name. Resolving
 * a RuntimeTile increments the counter and reports the new power. Resolving a TileView only copies
 * the current counter and does not increment it. CalcImpactEffect estimates the value of
 * activating the effect.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "HexagonGame/Effects/Buff Abomination Effect", fileName = "BuffAbominationEffect")]
public class BuffAbominationEffect : EffectModel
{
	public FloatVariable TotalDifferenceToWin;
	public FloatVariable AbominationCurrentPower;

	public int Amount;

	void OnEnable ()
	{
		StringId = this.name;
		// The serialized Amount serves as the default when the remote key is absent.
		Amount = RemoteSettings.GetInt (StringId, Amount);
	}

	public override void Resolve (RuntimeTile tile)
	{
		// The counter is a shared FloatVariable, so each resolve builds on the previous total. The
		// cast truncates it to an int.
		AbominationCurrentPower.Value = AbominationCurrentPower.Value + Amount;
		tile.Power = (int)AbominationCurrentPower.Value;
		Leaderboard.ChangeMetricLargeBetter (tile.Power);
	}

	public override void Resolve (TileView tileView)
	{
		tileView.RuntimeTile.Power = (int)AbominationCurrentPower.Value;
	}

	protected override float CalcImpactEffect (RuntimeTile tile, PlayerState player, PlayerState opponent, PoolTileState poolState, BoardState board, bool isAtBottomPool)
	{
		float power = AbominationCurrentPower.Value + Amount;
		float multiplier = 1;

		// At the bottom pool, the code counts ids equal to cloneAbominationId, skipping the last
		// three entries. An even count gives a multiplier of 0.4 and an odd count gives 0.8.
		// Example: power 10 with one match gives 8. With fewer than four ids the loop never runs,
		// so the count is 0 and the multiplier is 0.4.
		if(isAtBottomPool)
		{
			int cloneCount = 0;
			int cloneAbominationId = 4;
			for(int i = 0; i < poolState.PoolTileModelIds.Count - 3; i++)
			{
				if(poolState.PoolTileModelIds[i] == cloneAbominationId)
				{
					cloneCount++;
				}
			}
			multiplier = cloneCount % 2 == 0 ? 0.4f : 0.8f;
		}
		else
		{
			// Example: TimeUntilDie 3 gives a multiplier of 0.3, so power 10 gives 3.
			multiplier = 0.1f * tile.TimeUntilDie;
		}
		// The value is truncated to a whole number before being returned as a float.
		return (int)(power * multiplier);
	}

	public override float CalcImpactWhenActivateEffect (RuntimeTile tile, PlayerState player, PlayerState opponent, PoolTileState poolState,
	                                                   BoardState board, bool isAtBottomPool)
	{
		float impact = CalcImpactEffect (tile, player, opponent, poolState, board, isAtBottomPool);

		return impact;
	}
}
