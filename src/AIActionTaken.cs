/// <summary>
/// Moves an AI turn can report: pick one of three buttons, or activate a tile.
/// </summary>
public enum AIActionTaken {
    SelectFirstButton,
    SelectSecondButton,
    SelectThirdButton,
    ActivateTile
}
