/*
 * Tracks the current screen and moves between screen assets. Init must run first to set the
 * starting screen and call its enter hook. Every move checks the current screen's reachable list.
 * If the move is allowed, it calls the old screen's leave hook with the target, then makes the
 * target current; otherwise it silently stays put. Enter hooks run only in Init, and scene loading
 * happens inside the leave hooks.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Screens/Controller", fileName = "Controller", order = 1)]
public class ScreenNavigationController : ScriptableObject
{
    [SerializeField]
    ScreenModel m_CurrentScreen;
    [SerializeField]
    MainScreen m_MainScreen;
    [SerializeField]
    GameScreen m_GameScreen;
    [SerializeField]
    UpgradeScreen m_UpgradeScreen;
    [SerializeField]
    EndGameScreen m_EndGameScreen;
    [SerializeField]
    SettingsScreenGame m_SettingsScreenGame;
    [SerializeField]
    SettingsScreenMenu m_SettingsScreenMenu;
    [SerializeField]
    CreditsScreen m_CreditsScreen;

    public void Init(ScreenModel screen)
    {
        m_CurrentScreen = screen;
        m_CurrentScreen.OnEnterScreen(null);
    }

    public void OnBackButtonPressed()
    {
        // Screens' back actions call back into the Go methods here, so the resulting move is still
        // subject to the reachability check.
        m_CurrentScreen.OnBackButtonAction();
    }

    public void LoadMainScreen()
    {
        if (m_CurrentScreen.CanReach(m_MainScreen))
        {
            // The leave hook runs while the old screen is still current and receives the target,
            // so it can decide whether to load a scene.
            m_CurrentScreen.OnLeaveScreen(m_MainScreen);
            m_CurrentScreen = m_MainScreen;
        }
    }

    /// <summary>
    /// Same move as GoGameScreen, just as LoadMainScreen matches GoMainScreen.
    /// </summary>
    public void LoadGameScreen()
    {
        if (m_CurrentScreen.CanReach(m_GameScreen))
        {
            m_CurrentScreen.OnLeaveScreen(m_GameScreen);
            m_CurrentScreen = m_GameScreen;
        }
    }

    public void GoGameScreen()
    {
        if (m_CurrentScreen.CanReach(m_GameScreen))
        {
            m_CurrentScreen.OnLeaveScreen(m_GameScreen);
            m_CurrentScreen = m_GameScreen;
        }
    }

    public void GoUpgradeScreen()
    {
        if (m_CurrentScreen.CanReach(m_UpgradeScreen))
        {
            m_CurrentScreen.OnLeaveScreen(m_UpgradeScreen);
            m_CurrentScreen = m_UpgradeScreen;
        }
    }

    public void GoCreditsScreen()
    {
        if (m_CurrentScreen.CanReach(m_CreditsScreen))
        {
            m_CurrentScreen.OnLeaveScreen(m_CreditsScreen);
            m_CurrentScreen = m_CreditsScreen;
        }
    }

    public void GoMainScreen()
    {
        if (m_CurrentScreen.CanReach(m_MainScreen))
        {
            m_CurrentScreen.OnLeaveScreen(m_MainScreen);
            m_CurrentScreen = m_MainScreen;
        }
    }

    public void GoEndGameScreen()
    {
        if (m_CurrentScreen.CanReach(m_EndGameScreen))
        {
            m_CurrentScreen.OnLeaveScreen(m_EndGameScreen);
            m_CurrentScreen = m_EndGameScreen;
        }
    }

    public void GoSettingsScreenMenu()
    {
        if (m_CurrentScreen.CanReach(m_SettingsScreenMenu))
        {
            m_CurrentScreen.OnLeaveScreen(m_SettingsScreenMenu);
            m_CurrentScreen = m_SettingsScreenMenu;
        }
    }

    public void GoSettingsScreenGame()
    {
        if (m_CurrentScreen.CanReach(m_SettingsScreenGame))
        {
            m_CurrentScreen.OnLeaveScreen(m_SettingsScreenGame);
            m_CurrentScreen = m_SettingsScreenGame;
        }
    }
}
