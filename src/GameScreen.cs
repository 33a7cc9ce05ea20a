/*
 * In-game screen; back returns to the main screen, and leaving toward the main screen stops all
 * tweens, restores time scale 1 and loads the main screen's scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[CreateAssetMenu(menuName = "Screens/GameScreen", fileName = "NewScreen", order = 1)]
public class GameScreen : ScreenModel
{
    public string Scene;

    public override void OnBackButtonAction()
    {
        m_ScreenController.LoadMainScreen();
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
