/*
 * In-game settings screen; back raises its event and returns to the game screen, and leaving
 * toward the main screen cancels tweens, resets time scale to 1 and loads the main scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[CreateAssetMenuAttribute(menuName = "Screens/Settings/Game", fileName = "NewScreen", order = 1)]
public class SettingsScreenGame : ScreenModel
{
    public GameEvent OnBackButtonSettingsScreen;

    public override void OnBackButtonAction()
    {
        OnBackButtonSettingsScreen.Raise();
        m_ScreenController.GoGameScreen();
    }

    public override void OnLeaveScreen(ScreenModel goingTo)
    {
        base.OnLeaveScreen(goingTo);
        if (goingTo is MainScreen)
        {
            LeanTween.cancelAll();
            Time.timeScale = 1;
            SceneManager.LoadScene(((MainScreen)goingTo).Scene);
        }
    }
}
