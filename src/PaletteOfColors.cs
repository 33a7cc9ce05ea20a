using UnityEngine;

[CreateAssetMenu(menuName = "Variables/PaletteOfColors")]
public class PaletteOfColors : ScriptableObject
{
    public Color ColorPlayerOne;
    public Color ColorPlayerTwo;
    public Color ColorPlayerOneText;
    public Color ColorPlayerTwoText;
    public Color ColorTextLastArriveOnTheBoard;
    public Color ColorTextDefaultBoard;
}
