/*
 * End-game screen asset whose back button is ignored.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Screens/EndGame", fileName = "NewScreen", order = 1)]
public class EndGameScreen : ScreenModel
{
    public override void OnBackButtonAction()
    {
    }
}
