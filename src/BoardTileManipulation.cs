/*
 * Static queries over lists of hex tiles, addressed by the X and Y of their cube coordinates.
 * Every lookup goes through a GetRuntimeTile overload, which runs a linear Find over the given
 * list, so any probed cell with no tile in the list is skipped. The range, neighbour and line
 * queries each build and return a new list and leave the input list unchanged. The random helpers
 * sample from the result of GetNeightboors using Unity's Random. A second range overload does the
 * same work on TileView lists, matching through each view's board position.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class BoardTileManipulation {

	/// <summary>
	/// Walks every cell within hex distance radius of (x, y): the inner bounds keep |i|, |j| and
	/// |i+j| at or below radius. Example with radius 1: i=-1 gives j 0..1, i=0 gives j -1..1, and
	/// i=1 gives j -1..0, which is 7 cells including the centre. Radius 0 yields only the centre,
	/// and a negative radius yields an empty list.
	/// </summary>
	public static List<RuntimeTile> GetRuntimeTileRange (int x, int y, int radius, bool withTileCenter, List<RuntimeTile> tileSet) {
		List<RuntimeTile> tiles = new List<RuntimeTile> ();

		for (int i = -radius; i <= radius; i++) {
			for (int j = Mathf.Max (-radius, -i - radius); j <= Mathf.Min (radius, -i + radius); j++) {
				RuntimeTile neighbour = GetRuntimeTile (x + i, y + j, tileSet);

				if (neighbour != null) {
					tiles.Add (neighbour);
				}
			}
		}

		// If the centre tile is absent, the lookup returns null, and since no nulls were added,
		// Remove leaves the list unchanged.
		if (!withTileCenter) {
			tiles.Remove (GetRuntimeTile (x, y, tileSet));
		}

		return tiles;

	}

	public static List<RuntimeTile> GetRuntimeTileRange (CubicCoordinates centerPosition, int radius, bool withTileCenter, List<RuntimeTile> tileSet) {
		return GetRuntimeTileRange (centerPosition.X, centerPosition.Y, radius, withTileCenter, tileSet);
	}

	/// <summary>
	/// A null list yields null. If several tiles share a position, Find returns the first one.
	/// </summary>
	public static RuntimeTile GetRuntimeTile (CubicCoordinates boardPosition, List<RuntimeTile> tileSet) {
		if(tileSet == null) { return null; }

		// IsEqual compares only X and Y, and Z follows from them.
		RuntimeTile tile = tileSet.Find (candidate => boardPosition.IsEqual (candidate.BoardPosition));
		return tile;
	}

	public static RuntimeTile GetRuntimeTile (int x, int y, List<RuntimeTile> tileSet) {
		RuntimeTile tile = tileSet.Find (candidate => candidate.X == x && candidate.Y == y);
		return tile;
	}
		
	public static List<RuntimeTile> GetOffTheBoardNeightboors (CubicCoordinates boardPosition, List<RuntimeTile> tileSet) {
		List<RuntimeTile> neighboors = GetNeightboors (boardPosition, tileSet);
		return neighboors.FindAll (x => !x.IsOnTheBoard);
	}

	public static List<RuntimeTile> GetEmptyNeightboors (CubicCoordinates boardPosition, List<RuntimeTile> tileSet) {
		List<RuntimeTile> neighboors = GetNeightboors (boardPosition, tileSet);
		return neighboors.FindAll (x => x.IsEmpty == true);
	}

	/// <summary>
	/// Returns a list holding at most one neighbour, chosen uniformly at random. It returns an
	/// empty list when the position has no neighbouring tiles.
	/// </summary>
	public static List<RuntimeTile> GetOneAround (CubicCoordinates boardPosition, List<RuntimeTile> tileSet) {
		List<RuntimeTile> tiles = new List<RuntimeTile> ();
		List<RuntimeTile> neighboors = GetNeightboors (boardPosition, tileSet);

		if (neighboors.Count > 0) {
			int random = Random.Range (0, neighboors.Count);
			tiles.Add (neighboors [random]);
		}
		return tiles;
	}
	/// <summary>
	/// Draws neighbours without replacement by removing each pick from the fresh list that
	/// GetNeightboors returned. If n is larger than the neighbour count, the result is shorter than
	/// n; if n is 0 or less, the result is empty.
	/// </summary>
	public static List<RuntimeTile> GetNAround (int n, CubicCoordinates boardPosition, List<RuntimeTile> tileSet) {
		List<RuntimeTile> tiles = new List<RuntimeTile> ();
		List<RuntimeTile> neighboors = GetNeightboors (boardPosition, tileSet);

		for (int i = 0; i < n; i++) {
			if (neighboors.Count > 0) {
				int random = Random.Range (0, neighboors.Count);
				RuntimeTile tile = neighboors [random];
				neighboors.Remove (tile);
				tiles.Add (tile);
			}
		}		
		return tiles;
	}

	/// <summary>
	/// Returns one tile with the highest Power, picking at random among ties. Example: with powers
	/// 3, 5 and 5, one of the two tiles with power 5 is returned. An empty input gives an empty
	/// list.
	/// </summary>
	public static List<RuntimeTile> GetBiggest(List<RuntimeTile> tileSet)
	{
		List<RuntimeTile> tiles = new List<RuntimeTile> ();

		if (tileSet.Count > 0) {
			int biggestPower = tileSet.Max (x => x.Power);
			List<RuntimeTile> data = tileSet.FindAll (x => x.Power == biggestPower);
			tiles.Add (data [Random.Range (0, data.Count)]);
		}
		return tiles;
	}

	/// <summary>
	/// Checks the six axial offsets (0,+1), (0,-1), (+1,-1), (+1,0), (-1,0) and (-1,+1). Tiles that
	/// are found are added in that fixed order.
	/// </summary>
	public static List<RuntimeTile> GetNeightboors (CubicCoordinates boardPosition, List<RuntimeTile> tileSet) {
		RuntimeTile northRight = null;
		RuntimeTile northLeft = null;
		RuntimeTile southRight = null;
		RuntimeTile southLeft = null;
		RuntimeTile left = null;
		RuntimeTile right = null;

		List<RuntimeTile> neighboors = new List<RuntimeTile> ();
			
		northRight = GetRuntimeTile (boardPosition.X, boardPosition.Y + 1, tileSet);
		southLeft = GetRuntimeTile (boardPosition.X, boardPosition.Y - 1, tileSet);
		southRight = GetRuntimeTile (boardPosition.X + 1, boardPosition.Y - 1, tileSet);
		right = GetRuntimeTile (boardPosition.X + 1, boardPosition.Y, tileSet);
		left = GetRuntimeTile (boardPosition.X - 1, boardPosition.Y, tileSet);
		northLeft = GetRuntimeTile (boardPosition.X - 1, boardPosition.Y + 1, tileSet);

		if (northRight != null) { neighboors.Add (northRight); }
		if (southLeft != null) { neighboors.Add (southLeft); }
		if (southRight != null) { neighboors.Add (southRight); }
		if (right != null) { neighboors.Add (right); }
		if (left != null) { neighboors.Add (left); }
		if (northLeft != null) { neighboors.Add (northLeft); }

		return neighboors;
	}

	/// <summary>
	/// Collects the tiles on the same Y row by scanning X from 0 to 6. The tile at the given X is
	/// left out, and tiles outside 0..6 are never returned.
	/// </summary>
	public static List<RuntimeTile> GetAllHorizontal (CubicCoordinates boardPosition, List<RuntimeTile> tileSet) {
		List<RuntimeTile> horizontalTiles = new List<RuntimeTile> ();

		for (int i = 0; i < 7; i++) {
			RuntimeTile runtimeTile = GetRuntimeTile (i, boardPosition.Y, tileSet);
			if (runtimeTile != null && i != boardPosition.X) {
				horizontalTiles.Add (runtimeTile);
			}
		}

		return horizontalTiles;

	}

	/// <summary>
	/// Collects the tiles sharing the same X by scanning Y from 0 to 6. The given Y is excluded.
	/// </summary>
	public static List<RuntimeTile> GetAllDiagonalDecrescent (CubicCoordinates boardPosition, List<RuntimeTile> tileSet) {
		List<RuntimeTile> diagonalDecrescent = new List<RuntimeTile> ();

		for (int i = 0; i < 7; i++) {
			RuntimeTile runtimeTile = GetRuntimeTile (boardPosition.X, i, tileSet);
			if (runtimeTile != null && i != boardPosition.Y) {
				diagonalDecrescent.Add (runtimeTile);
			}
		}

		return diagonalDecrescent;
	}

	/// <summary>
	/// Covers the third axis, the cells (X-i, Y+i), walking from one end to the other. The first
	/// loop includes i=0, so the centre tile is added here and removed at the end.
	/// </summary>
	public static List<RuntimeTile> GetAllDiagonalCrescent (CubicCoordinates boardPosition, List<RuntimeTile> tileSet) {
		List<RuntimeTile> diagonalCrescent = new List<RuntimeTile> ();
		for (int i = 6; i >= 0; i--) {
			RuntimeTile runtimeTile = GetRuntimeTile (boardPosition.X - i, boardPosition.Y + i, tileSet);
			if (runtimeTile != null) {
				diagonalCrescent.Add (runtimeTile);
			}
		}

		for (int i = 1; i < 7; i++) {
			RuntimeTile runtimeTile = GetRuntimeTile (boardPosition.X + i, boardPosition.Y - i, tileSet);
			if (runtimeTile != null) {
				diagonalCrescent.Add (runtimeTile);
			}
		}
			
		diagonalCrescent.Remove (GetRuntimeTile (boardPosition, tileSet));

		return diagonalCrescent;
	}

	/// <summary>
	/// Works like the RuntimeTile range overload above, cell for cell, but over TileView lists.
	/// </summary>
	public static List<TileView> GetRuntimeTileRange (int x, int y, int radius, bool withTileCenter, List<TileView> tileSet) { 
		List<TileView> tiles = new List<TileView> ();

		for (int i = -radius; i <= radius; i++) {
			for (int j = Mathf.Max (-radius, -i - radius); j <= Mathf.Min (radius, -i + radius); j++) {
				TileView neighbour = GetRuntimeTile (x + i, y + j, tileSet);

				if (neighbour != null) {
					tiles.Add (neighbour);
				}
			}
		}

		if (!withTileCenter) {
			tiles.Remove (GetRuntimeTile (x, y, tileSet));
		}

		return tiles;

	}

	public static TileView GetRuntimeTile (int x, int y, List<TileView> tileSet)
	{
		if(tileSet == null) { return null; }
		// Matching goes through the view's BoardPosition. A null list yields null.
		TileView tile = tileSet.Find (view => view.BoardPosition.X == x && view.BoardPosition.Y == y);
		return tile;
	}
}
