/// <summary>
/// Data for one AI turn: offered button tiles and game state in, chosen action and board position
/// out.
/// </summary>
public struct AIActionInput {
	public TileModel[] ButtonsTileModels;
	public GameState CurrentState;
} 

public struct AIActionOutput {
	public AIActionTaken AIActionTakenType;
	public CubicCoordinates BoardPosition;
}
