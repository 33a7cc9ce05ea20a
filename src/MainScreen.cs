/*
 * Main menu screen; back quits the application, and leaving toward the game screen cancels all
 * tweens before loading the game screen's scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[CreateAssetMenuAttribute(menuName = "Screens/MainScreen", fileName = "NewScreen", order = 1)]
public class MainScreen : ScreenModel
{
    public string Scene;

    public override void OnBackButtonAction()
    {
        Application.Quit();
    }

    public override void OnLeaveScreen(ScreenModel goingTo)
    {
        base.OnLeaveScreen(goingTo);
        if (goingTo is GameScreen)
        {
            LeanTween.cancelAll();
            SceneManager.LoadScene(((GameScreen)goingTo).Scene);
        }
    }
}
