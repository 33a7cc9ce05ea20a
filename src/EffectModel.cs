/*
 * Defines the configuration every tile effect carries and the contract that TargetsResolver and
 * EffectsResolver rely on. The serialized flags and Target decide which tiles are hit. The Resolve
 * overloads apply the effect to a tile, to its view or with game state, and subclasses supply a
 * per-target impact that is turned into a score.
 */
using UnityEngine;

public enum EffectTriggerType
{
	OnEntersTheBoard = 0,
	OnActivatesTheTile,
	OnDiesAndReturnToOrigin,
	OnEntersTheOriginPool,
	OnTurnStart,
	OnTurnEnd,
}

/// <summary>
/// Unity stores enum fields as their integer values, so renumbering these changes what existing
/// assets mean.
/// </summary>
public enum TileEffectTargetType
{
	Itself      = 0,
	OneAround   = 1,
	TwoAround   = 2,
	ThreeAround = 3,
	AllAround   = 4,

	Biggest              = 5,
	BiggestDiagCrescent  = 6,
	BiggestDiagDecrescent = 7,
	BiggestHorizontal    = 8,

	AllDiagonalCrescent   = 9,
	AllDiagonalDecrescent = 10,
	AllHorizontal         = 11,
}

public abstract class EffectModel : ScriptableObject
{
	protected EffectModel()
	{
	}

	#region Serialized Field

	[SerializeField] protected LocalizationIds      DecriptionTrigger;
	[SerializeField] protected LocalizationIds      DescriptionTarget;
	[SerializeField] protected LocalizationIds      DescriptionAdditional = LocalizationIds.None;
	[SerializeField] protected LocalizationIds      DescriptionAdditional1 = LocalizationIds.None;

	public EffectTriggerType Trigger;
	public TileEffectTargetType Target;

	public AudioClip SoundEffect;
	/// <summary>
	/// The ally and enemy flags select boards in ApplyOwnershipFilter; setting both or neither
	/// means both boards.
	/// </summary>
	public bool AffectsAllyTiles;
	public bool AffectsEnemyTiles;
	/// <summary>
	/// AffectsEmptyTiles adds on-board empty tiles and AffectsFutureEmptyTiles adds off-board ones
	/// before shaping; FinalTargetsAffectEmpty adds on-board empty tiles after shaping.
	/// </summary>
	public bool AffectsEmptyTiles;
	public bool FinalTargetsAffectEmpty;
	public bool AffectsFutureEmptyTiles;

	public ca.NorsaVik.ModelEffectAnimation ModelEffectAnimation;

    public string StringId =  null;

	public Leaderboard Leaderboard;
	#endregion

	#region Properties

	public string Description
	{
		get
		{
			// The four strings are joined with no separator, in trigger, target, additional order.
			return  Localization.Instance.Get(DecriptionTrigger)
			       + Localization.Instance.Get(DescriptionTarget) + Localization.Instance.Get(DescriptionAdditional)
			       + Localization.Instance.Get(DescriptionAdditional1);
		} 
	}

	#endregion

	#region API

	public abstract void Resolve(TileView     tileView);
	public abstract void Resolve(RuntimeTile  tile);

	/// <summary>
	/// Overridden by effects that need the players' boards or the leaderboard.
	/// </summary>
	public virtual void Resolve(RuntimeTile tile, GameState state)
	{
		Resolve(tile);
	}

	public abstract float CalcImpactWhenActivateEffect(RuntimeTile tile, PlayerState player, PlayerState opponent,
	                                                   PoolTileState poolState, BoardState board, bool isAtBottomPool);

	protected abstract float CalcImpactEffect(RuntimeTile affected, PlayerState player, PlayerState opponent,
	                                          PoolTileState poolState, BoardState board, bool isAtBottomPool);

	#endregion
}
