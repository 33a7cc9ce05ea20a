/*
 * Builds the Main scene in code with the same SceneKit helpers as the Game scene. It creates
 * localization, the canvas, music and click sound, the menu, settings and credits panels, and the
 * menu buttons wired to the game configuration and screen navigation. After all buttons exist, one
 * pass adds the click sound and a press animation to each, so a button made after that pass would
 * miss both. The scene ends with a monster pooler whose only prefab is built here and shown once
 * under the menu.
 */
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// Builds the Main scene: the menu, its music and sounds, settings, credits, the game-mode and
/// leaderboard buttons, and a monster pooler with a placeholder monster.
/// </summary>
public static class MainScene
{
    public static void Build()
    {
        var config = Asset<GameConfiguration>("GameConfiguration");
        var screens = Asset<ScreenNavigationController>("Screens/ScreenNavigationController");
        var audioSettings = Asset<AudioSettings>("Settings/AudioSettings");
        var leaderboards = Asset<GooglePlayLeaderboards>("Leaderboards/LeaderboardsService");

        Add<Localization>("Localization").Languages = Asset<Languages>("Settings/Languages");
        RectTransform canvas = (RectTransform)Make("Canvas", null, true).transform;
        canvas.sizeDelta = new Vector2(1080, 1920);

        GameObject musicObject = Make("AudioMainMusic");
        // The music has an intro clip and a loop clip, played through one audio source added to
        // the same object.
        musicObject.AddComponent<AudioMainMusic>()
            .Set("m_AudioSource", musicObject.AddComponent<AudioSource>()).Set("m_AudioSettings", audioSettings)
            .Set("m_MusicIntro", Asset<AudioClip>("Audio/MusicIntro")).Set("m_MusicAfterIntro", Asset<AudioClip>("Audio/MusicLoop"));
        GameObject soundObject = Make("AudioMainSound");
        AudioMainSound sound = soundObject.AddComponent<AudioMainSound>()
            .Set("m_AudioSettings", audioSettings).Set("m_ClickSound", Asset<AudioClip>("Audio/Click"));
        // The click sound object gets two audio sources beside its sound component.
        for (int i = 0; i < 2; i++)
            soundObject.AddComponent<AudioSource>();

        GameObject menu = Make("Menu", canvas, true);
        // The menu title is fixed text, while the description and the music credit come from
        // localization ids.
        menu.AddComponent<MainController>()
            .Set("m_TitleText", UIText("TitleText", menu.transform)).Set("m_DescriptionText", UIText("DescriptionText", menu.transform))
            .Set("m_VersionText", UIText("VersionText", menu.transform)).Set("m_MusicBy", UIText("MusicByText", menu.transform))
            .Set("DefaultWritingTime", 0.04f).Set("Description", LocalizationIds.MenuDescription)
            .Set("MusicBy", LocalizationIds.MusicBy).Set("Title", "Hex Board")
            .Set("m_TitleFadeAnimation", menu.AddComponent<Animator>()).Set("m_ScreenController", screens)
            .Set("m_MainScreen", Asset<MainScreen>("Screens/MainScreen"));

        SettingsController settings = SettingsPanel.Build("Settings", audioSettings);
        // The settings and credits panels each get a back button that goes through the screen
        // navigation's back handling.
        Button("SettingsBackButton", settings.transform, screens.OnBackButtonPressed);

        GameObject credits = Make("Credits", canvas, true);
        credits.AddComponent<CreditsController>().Set("GameDesignNCode", LocalizationIds.GameDesignNCode)
            .Set("Music", LocalizationIds.Music).Set("Sounds", LocalizationIds.Sounds)
            .Set("Graphics", LocalizationIds.Graphics).Set("SpecialThanks", LocalizationIds.SpecialThanks)
            .Set("GameDesignNCodeText", UIText("GameDesignText", credits.transform)).Set("MusicText", UIText("CreditsMusicText", credits.transform))
            .Set("SoundsText", UIText("CreditsSoundsText", credits.transform)).Set("GraphicsText", UIText("GraphicsText", credits.transform))
            .Set("SpecialThanksText", UIText("SpecialThanksText", credits.transform))
            .Set("GameDesignNCodeContent", "The game team").Set("MusicContent", "Elias Vantor")
            .Set("SoundsContent", "Free sound library").Set("GraphicsContent", "The game team")
            .Set("SpecialThanksContent", "Everyone who played the early builds");
        Button("CreditsBackButton", credits.transform, screens.OnBackButtonPressed);

        Add<BackButtonInput>("BackButton").Set("m_ScreenController", screens);
        GameObject events = Make("MenuEvents");
        // Each of the three back events plays the menu click.
        foreach (string backEvent in new[] { "OnBackButtonSettingsScreenMenu", "OnBackButtonCreditsScreen", "OnBackButtonUpgradeScreen" })
            Listen(events, Asset<GameEvent>("Events/" + backEvent), sound.PlayClick);

        // Each game-mode button sets up the configuration first and then opens the game screen, so
        // the mode is chosen before the screen changes.
        Button("CampaignButton", menu.transform, config.SetupCampaignGame, screens.GoGameScreen);
        Button("RankedButton", menu.transform, config.SetupRankedGame, screens.GoGameScreen);
        Button("RandomButton", menu.transform, config.SetupRandomGame, screens.GoGameScreen);
        Button("TwoPlayersButton", menu.transform, config.SetupLocal2Players, screens.GoGameScreen);
        Button("SettingsButton", menu.transform, screens.GoSettingsScreenMenu);
        Button("CreditsButton", menu.transform, screens.GoCreditsScreen);
        Button("UpgradeButton", menu.transform, screens.GoUpgradeScreen);
        Button("UpgradeBackButton", menu.transform, screens.OnBackButtonPressed);
        // The host runs as a Linux player, listed beside the phone platform.
        Button leaderboardButton = Button("LeaderboardsButton", menu.transform, leaderboards.ShowLeaderBoard);
        // Only Android and LinuxPlayer are listed as target platforms for the leaderboard button.
        leaderboardButton.gameObject.AddComponent<DestroyNonTargetsPlat>()
            .Set("TargetPlatforms", new[] { RuntimePlatform.Android, RuntimePlatform.LinuxPlayer });
        // FindObjectsOfType returns only active buttons that already exist, so this pass has to
        // follow every Button call above.
        foreach (Button button in UnityEngine.Object.FindObjectsOfType<Button>())
        {
            // A back button's click plays through its screen's back event.
            if (!button.name.EndsWith("BackButton"))
                button.onClick.AddListener(sound.PlayClick);
            // Every button, back buttons included, gets the press animation that Commands.Click
            // plays around a button's click.
            button.gameObject.AddComponent<AnimationButtonPressText>();
        }

        GameObject fade = Make("FadePanel", canvas, true);
        fade.AddComponent<Image>().color = Color.black;
        fade.AddComponent<FadePanel>().Set("m_RectTransform", fade.transform).Set("AlphaFade", 0.8f).Set("TimeFade", 0.5f);

        MonsterAnimationPooler monsters = Add<MonsterAnimationPooler>("MonsterPooler");
        // The pooler holds a single prefab, and CreateMonster(0, ...) places it under the menu.
        monsters.monstersPrefabs = new[] { MonsterPrefab() };
        monsters.CreateMonster(0, menu.transform);
    }

    static GameObject MonsterPrefab()
    {
        return Host.BuildPrefab(() =>
        {
            // The monster is a root with a body child, and the controller and its renderers sit on
            // the body.
            GameObject root = Make("Monster");
            GameObject body = Make("Body", root.transform);
            var monster = body.AddComponent<MinionGreenAnimationController>();
            monster.BodyRenderer = body.AddComponent<SpriteRenderer>();
            monster.EyesTransforms = new Transform[2];
            monster.EyesSpriteRenderers = new SpriteRenderer[2];
            // The eye arrays are sized 2 to match this loop, and each slot is filled with one
            // eye's transform and sprite renderer.
            for (int i = 0; i < 2; i++)
            {
                GameObject eye = Make("Eye" + i, body.transform);
                // The two eyes sit at x = -0.3 and x = 0.3, both at y = 0.4 from the body's
                // origin.
                eye.transform.localPosition = new Vector3(i == 0 ? -0.3f : 0.3f, 0.4f, 0);
                eye.AddComponent<Animator>();
                monster.EyesTransforms[i] = eye.transform;
                monster.EyesSpriteRenderers[i] = eye.AddComponent<SpriteRenderer>();
            }
            // Only the body renderer is listed as paintable.
            monster.PaintableBodyParts = new[] { monster.BodyRenderer };
            monster.offSetYEyesUpDown = new Vector3(0, 0.1f, 0);
            return root;
        });
    }
}
