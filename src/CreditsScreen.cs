/*
 * Credits screen whose back action raises its event first, then navigates to the main screen.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Screens/CreditsScreen", fileName = "NewScreen", order = 1)]
public class CreditsScreen : ScreenModel
{
    public GameEvent OnBackButtonCreditsScreen;

    public override void OnBackButtonAction()
    {
        OnBackButtonCreditsScreen.Raise();
        m_ScreenController.GoMainScreen();
    }
}
