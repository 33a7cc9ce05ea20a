/*
 * Upgrade screen whose back action raises its event first, then returns to the main screen.
 */
using UnityEngine;

[CreateAssetMenuAttribute(menuName = "Screens/UpgradeScreen", fileName = "NewScreen", order = 1)]
public class UpgradeScreen : ScreenModel
{
    public GameEvent OnBackButtonUpgradeScreen;

    public override void OnBackButtonAction()
    {
        OnBackButtonUpgradeScreen.Raise();
        m_ScreenController.GoMainScreen();
    }
}
