/*
 * Menu settings screen whose back action raises its event first, then returns to the main screen.
 */
using UnityEngine;

[CreateAssetMenuAttribute(menuName = "Screens/Settings/Menu", fileName = "NewScreen", order = 1)]
public class SettingsScreenMenu : ScreenModel
{
    public GameEvent OnBackButtonSettingsScreen;

    public override void OnBackButtonAction()
    {
        OnBackButtonSettingsScreen.Raise();
        m_ScreenController.GoMainScreen();
    }
}
