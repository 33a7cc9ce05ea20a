/*
 * Computes which tiles an effect reaches and supplies board geometry helpers.
 * GetAllAffectedTargets chains the static filters: ownership picks boards, empty-tile flags add
 * empty candidates, minion effects keep only minions, GetFinalTargets shapes the set around a
 * position, and a last pass appends empty tiles. Shape queries delegate to BoardTileManipulation,
 * and two instance methods give a breadth-first path and a hex distance.
 */
using System.Collections.Generic;
using UnityEngine;

public class TargetsResolver
{
    #region API

    public static List<RuntimeTile> GetAllAffectedTargets(RuntimeTile effectTile, CubicCoordinates boardPosition,
                                                          PlayerState player, PlayerState opponent, BoardState board)
    {
        var tileModel = effectTile.TileModel;
        var effect = tileModel.Effect;
        var targetType = effect.Target;

        // This is a fresh list, so the additions below never alter either PlayerBoard.
        var firstFilterResult = ApplyOwnershipFilter(player, opponent, effect);
        var emptyTilesResult = ApplyEmptynessFirstFilter(board.Board, effect);
        firstFilterResult.AddRange(emptyTilesResult);

        // Adds the effect tile itself so that GetItself's position lookup can find it even when no
        // board lists it.
        if (targetType == TileEffectTargetType.Itself)
        {
            firstFilterResult.Add(effectTile);
        }

        // A minion's effect keeps only candidates with a MinionTile model, including any empty
        // tiles added above.
        if (tileModel is MinionTile)
        {
            firstFilterResult = firstFilterResult.FindAll(x => x.TileModel is MinionTile);
        }

        firstFilterResult = GetFinalTargets(targetType, boardPosition, firstFilterResult);
        // These empty tiles are appended after shaping, so they bypass both the minion restriction
        // and the Biggest pick.
        firstFilterResult.AddRange(ApplyEmptynessSecondFilter(board.Board, boardPosition, effect));
        return  firstFilterResult;
    }

    /// <summary>
    /// Every enum value has a case, so only an out-of-range value reaches the empty fallback. The
    /// Biggest variants first cut the set to one line through the position and then keep that
    /// line's biggest tile.
    /// </summary>
    public static List<RuntimeTile> GetFinalTargets(TileEffectTargetType targetType, CubicCoordinates boardPosition,
                                                    List<RuntimeTile> tiles)
    {
        switch (targetType)
        {
            case TileEffectTargetType.AllAround:
                return GetAllAroundTargets(boardPosition, tiles);
            case TileEffectTargetType.AllDiagonalCrescent:
                return GetAllDiagonalCrescentTargets(boardPosition, tiles);
            case TileEffectTargetType.AllDiagonalDecrescent:
                return GetAllDiagonalDecrescentTargets(boardPosition, tiles);
            case TileEffectTargetType.AllHorizontal:
                return GetAllHorizontalTargets(boardPosition, tiles);
            case TileEffectTargetType.OneAround:
                return GetOneAroundTarget(boardPosition, tiles);
            case TileEffectTargetType.TwoAround:
                return GetTwoAroundTarget(boardPosition, tiles);
            case TileEffectTargetType.ThreeAround:
                return GetThreeAroundTarget(boardPosition, tiles);
            case TileEffectTargetType.Biggest:
                return GetBiggestTarget(tiles);
            case TileEffectTargetType.Itself:
                return GetItself(boardPosition, tiles);
            case TileEffectTargetType.BiggestDiagCrescent:
                var crescent = GetAllDiagonalCrescentTargets(boardPosition, tiles);
                return GetBiggestTarget(crescent);
            case TileEffectTargetType.BiggestDiagDecrescent:
                var decrescent = GetAllDiagonalDecrescentTargets(boardPosition, tiles);
                return GetBiggestTarget(decrescent);
            case TileEffectTargetType.BiggestHorizontal:
                var horizontal = GetAllHorizontalTargets(boardPosition, tiles);
                return GetBiggestTarget(horizontal);
        }

        return new List<RuntimeTile>();
    }

    public static List<RuntimeTile> GetAllAroundTargets(CubicCoordinates boardPosition, List<RuntimeTile> tileSet)
    {
    	var neightboors = BoardTileManipulation.GetNeightboors(boardPosition, tileSet);
    	return neightboors;
    }

    public static List<RuntimeTile> GetAllDiagonalCrescentTargets(CubicCoordinates boardPosition, List<RuntimeTile> tileSet)
    {
        var directionals = BoardTileManipulation.GetAllDiagonalCrescent(boardPosition, tileSet);
        return directionals;
    }

    public static List<RuntimeTile> GetAllDiagonalDecrescentTargets(CubicCoordinates boardPosition, List<RuntimeTile> tileSet)
    {
        var directionals = BoardTileManipulation.GetAllDiagonalDecrescent(boardPosition, tileSet);
        return directionals;
    }

    public static List<RuntimeTile> GetAllHorizontalTargets(CubicCoordinates boardPosition, List<RuntimeTile> tileSet)
    {
        var directionals = BoardTileManipulation.GetAllHorizontal(boardPosition, tileSet);
        return directionals;
    }

    public static List<RuntimeTile> GetTwoAroundTarget(CubicCoordinates boardPosition, List<RuntimeTile> tileSet)
    {
        var target = BoardTileManipulation.GetNAround(2, boardPosition, tileSet);
        return target;
    }

    public static List<RuntimeTile> GetThreeAroundTarget(CubicCoordinates boardPosition, List<RuntimeTile> tileSet)
    {
        var target = BoardTileManipulation.GetNAround(3, boardPosition, tileSet);
        return target;
    }

    public static List<RuntimeTile> GetOneAroundTarget(CubicCoordinates boardPosition, List<RuntimeTile> tileSet)
    {
        var target = BoardTileManipulation.GetOneAround(boardPosition, tileSet);
        return target;
    }

    public static List<RuntimeTile> GetBiggestTarget(List<RuntimeTile> tileSet)
    {
        var target = BoardTileManipulation.GetBiggest(tileSet);
        return target;
    }

    /// <summary>
    /// With both flags false, the list is empty. The two sets split on IsOnTheBoard, so enabling
    /// both adds no tile twice.
    /// </summary>
    public static List<RuntimeTile> ApplyEmptynessFirstFilter(List<RuntimeTile> tiles, EffectModel filter)
    {
        var result = new List<RuntimeTile>();
        if (filter.AffectsEmptyTiles)
        {
            result = tiles.FindAll(x => x.IsEmpty && x.IsOnTheBoard);
        }

        if (filter.AffectsFutureEmptyTiles)
        {
            result.AddRange(tiles.FindAll(x => x.IsEmpty && !x.IsOnTheBoard));
        }

        return result;
    }

    /// <summary>
    /// This pass is active only with FinalTargetsAffectEmpty. For the three Biggest line targets,
    /// the empty tiles are cut to the same line but not reduced to the biggest, so all of them
    /// count. For any other Target, every empty on-board tile is returned unshaped; for example,
    /// AllAround adds empties anywhere on the board.
    /// </summary>
    public static List<RuntimeTile> ApplyEmptynessSecondFilter(List<RuntimeTile> tiles, CubicCoordinates boardPosition,
                                                               EffectModel filter)
    {
        var result = new List<RuntimeTile>();
        if (filter.FinalTargetsAffectEmpty)
        {
            result = tiles.FindAll(x => x.IsEmpty && x.IsOnTheBoard);
            switch (filter.Target)
            {
                case TileEffectTargetType.BiggestHorizontal:
                {
                    result = GetAllHorizontalTargets(boardPosition, result);
                    break;
                }
                case TileEffectTargetType.BiggestDiagCrescent:
                {
                    result = GetAllDiagonalCrescentTargets(boardPosition, result);
                    break;
                }
                case TileEffectTargetType.BiggestDiagDecrescent:
                {
                    result = GetAllDiagonalDecrescentTargets(boardPosition, result);
                    break;
                }
            }

        }
        return result;
    }

    /// <summary>
    /// Ally-only gives the player's tiles and enemy-only the opponent's; both or neither gives the
    /// player's tiles followed by the opponent's.
    /// </summary>
    public static List<RuntimeTile> ApplyOwnershipFilter(PlayerState player, PlayerState opponent, EffectModel filter)
    {
        var result = new List<RuntimeTile>();
        if (filter.AffectsAllyTiles && !filter.AffectsEnemyTiles)
        {
            result.AddRange(player.PlayerBoard);
        }
        else if (!filter.AffectsAllyTiles && filter.AffectsEnemyTiles)
        {
            result.AddRange(opponent.PlayerBoard);
        }
        else
        {
            //Consider they affect does not really matter. Both can access.
            result.AddRange(player.PlayerBoard);
            result.AddRange(opponent.PlayerBoard);
        }
        return result;
    }

    /// <summary>
    /// Returns zero or one tile: the one in tileSet at boardPosition, if any.
    /// </summary>
    public static List<RuntimeTile> GetItself(CubicCoordinates boardPosition, List<RuntimeTile> tileSet)
    {
	    var result = new List<RuntimeTile>();
	    var tile = BoardTileManipulation.GetRuntimeTile(boardPosition, tileSet);
	    if (tile != null)
	    {
		    result.Add(tile);
	    }
	    return result;
    }

    #endregion

    #region Auxiliar

	/// <summary>
	/// Runs a breadth-first search over neighbours within tileSet, then walks back along the
	/// recorded predecessors. The goal must be reachable from start through tileSet, and a start
	/// equal to the goal yields a path holding only the goal.
	/// </summary>
	public List<RuntimeTile> FindPathSimpleSearch(RuntimeTile start, RuntimeTile goal, List<RuntimeTile> tileSet)
	{
		var frontier = new Queue<RuntimeTile>();
		frontier.Enqueue(start);
		var cameFrom = new Dictionary<RuntimeTile, RuntimeTile>();
		// Maps start to null, marking it as visited so it is never queued again.
		cameFrom.Add(start, null);
		RuntimeTile current;
		// The search does not stop at the goal; it visits every tile reachable from start.
		while (frontier.Count != 0)
		{
			current = frontier.Dequeue();
			var frontes = GetAllAroundTargets(current.BoardPosition, tileSet);
			foreach (var next in frontes)
			{
				if (!cameFrom.ContainsKey(next))
				{
					frontier.Enqueue(next);
					cameFrom.Add(next, current);
				}
			}
		}

		current = goal;
		var path = new List<RuntimeTile>();
		path.Add(current);
		// Follows predecessors from the goal back to start, collecting the path goal-first, then
		// reverses it to run from start to goal.
		while(!start.Equals(current))
		{
			cameFrom.TryGetValue(current, out current);
			path.Add(current);
		}

		path.Reverse();
		return path;
	}

	/// <summary>
	/// Gives the hex distance in cube coordinates: half the sum of the absolute axis differences.
	/// From (0,0,0) to (2,-1,-1), that is (2+1+1)/2 = 2 steps.
	/// </summary>
	public float Distance(RuntimeTile a, RuntimeTile b)
	{
		var absX = Mathf.Abs(a.BoardPosition.X - b.BoardPosition.X);
		var absY = Mathf.Abs(a.BoardPosition.Y - b.BoardPosition.Y);
		var absZ = Mathf.Abs(a.BoardPosition.Z - b.BoardPosition.Z);

		var dist = (absX + absY + absZ) / 2.0f;
		return dist;
	}

    #endregion
}
