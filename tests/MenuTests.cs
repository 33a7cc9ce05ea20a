/*
 * Drives the Main scene through the GameTest harness. Open loads a scene, and Run plays scripted
 * steps such as click, key, hover, leave, stop and wait, returning the screen dump when a step is
 * "show". Assertions then read scene objects, loaded assets, the Log, PlayerPrefs and the JSON
 * files in SaveFolder. The helpers fetch the navigation controller's current screen, a named
 * object's component and the first number in a leaderboard's saved file. Tests that check
 * persistence call Host.Reset, reopen Main and look for the saved setting again. The last two
 * facts call leaderboard, effect and language assets directly, without opening a scene.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using GooglePlayGames;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The Main scene: the menu, its screens and back key, the game modes, leaderboards, settings,
/// credits and scene parts; then the leaderboard metric and language rules they rest on.
/// </summary>
public class MenuTests : GameTest
{
    /// <summary>
    /// Each element line of a screen dump ends with this separator, so appending it to "Name: text"
    /// pins the whole value instead of a prefix.
    /// </summary>
    static readonly string NL = Environment.NewLine;

    /// <summary>
    /// Reads the controller asset's m_CurrentScreen field through Get and returns its Name; the
    /// cast assumes that field holds a ScreenModel.
    /// </summary>
    static string CurrentScreen()
    {
        return ((ScreenModel)Load<ScreenNavigationController>("Screens/ScreenNavigationController").Get("m_CurrentScreen")).Name;
    }

    static T Component<T>(string name) where T : Component
    {
        // GameObject.Find only returns active objects and gives null otherwise, so an inactive or
        // missing name fails here with a NullReferenceException.
        return GameObject.Find(name).GetComponent<T>();
    }

    int Saved(string leaderboard)
    {
        // Takes the first run of digits in SaveFolder/<leaderboard>.json, so a file holding
        // {"m_Value": 12} yields 12. A minus sign is not matched, and a missing file throws, so
        // callers check File.Exists wherever the file may be absent.
        return int.Parse(Regex.Match(File.ReadAllText(Path.Combine(SaveFolder, leaderboard + ".json")), @"\d+").Value);
    }

    [Fact]
    public void TheMenuTypesItsDescriptionAndPlaysTheIntroThenTheLoop()
    {
        Open("Main");
        AudioSource music = Component<AudioSource>("AudioMainMusic");
        Assert.Equal("MusicIntro", music.clip.name);
        Assert.True(music.isPlaying);
        Assert.False(music.loop);

        // Waits past the intro so the source has moved on to the looping clip.
        Run("wait 4.1");
        Assert.Equal("MusicLoop", music.clip.name);
        Assert.True(music.loop);

        // The loop types every prefix up to the whole text; the title fades 2 s after it.
        string description = Localization.Instance.Get(LocalizationIds.MenuDescription);
        // Seven seconds covers the typing plus the 2 s title delay, so the whole description and
        // the fade state are in place.
        string screen = Run("wait 7", "show");
        Assert.Contains("DescriptionText: " + description + NL, screen);
        Assert.Contains("VersionText: 1.0" + NL, screen);
        Assert.Contains("MusicByText: Music by Elias Vantor" + NL, screen);
        Assert.Equal("fade_title_splash", Component<Animator>("Menu").CurrentState);
    }

    [Fact]
    public void EveryScreenHasItsOwnBackAction()
    {
        Open("Main");
        int raised = 0;
        // Counts raises of the three back events, one each for the settings, credits and upgrade
        // screens. Escape in settings makes 1, the credits back button 2 and Escape in upgrade 3,
        // which the check below expects along with a return to Main.
        Host.Build(() =>
        {
            var listeners = new GameObject("BackEvents");
            foreach (string name in new[] { "OnBackButtonSettingsScreenMenu", "OnBackButtonCreditsScreen", "OnBackButtonUpgradeScreen" })
                SceneKit.Listen(listeners, Load<GameEvent>("Events/" + name), () => raised++);
        });

        Run("click SettingsButton");
        Assert.Equal("SettingsMenu", CurrentScreen());
        Run("key Escape", "click CreditsButton");
        Assert.Equal("Credits", CurrentScreen());
        Run("click CreditsBackButton", "click UpgradeButton");
        Assert.Equal("Upgrade", CurrentScreen());
        Run("key Escape");
        Assert.Equal(("Main", 3), (CurrentScreen(), raised));

        // In the Game scene the pause button opens SettingsGame, and Escape there returns to the
        // Game screen rather than leaving the scene.
        Run("click CampaignButton", "wait 1", "click PauseButton");
        Assert.Equal(("Game", "SettingsGame"), (Host.ActiveScene, CurrentScreen()));
        Run("key Escape");
        Assert.Equal("Game", CurrentScreen());
        Load<ScreenNavigationController>("Screens/ScreenNavigationController").GoEndGameScreen();
        // On the end-game screen Escape does nothing: a second later both the scene and the screen
        // are unchanged.
        Run("key Escape", "wait 1");
        Assert.Equal(("Game", "EndGame"), (Host.ActiveScene, CurrentScreen()));

        Load<ScreenNavigationController>("Screens/ScreenNavigationController").GoGameScreen();
        // From the plain Game screen, Escape loads the Main scene again.
        Run("key Escape", "wait 1");
        Assert.Equal(("Main", "Main"), (Host.ActiveScene, CurrentScreen()));
        Assert.False(Host.QuitRequested);
        // Only on Main does Escape ask the host to quit.
        Run("key Escape");
        Assert.True(Host.QuitRequested);
    }

    [Theory]
    [InlineData("CampaignButton", GameMode.Campaign, "Campaign")]
    [InlineData("RankedButton", GameMode.Ranked, "Ranked")]
    [InlineData("RandomButton", GameMode.Random, "Random")]
    [InlineData("TwoPlayersButton", GameMode.Local2Players, "Multiplayer")]
    public void EachGameModeStartsAMatchWithItsBoardPoolAndTarget(string button, GameMode mode, string name)
    {
        Open("Main");
        string screen = Run("click " + button, "wait 6", "show");

        var config = Load<GameConfiguration>("GameConfiguration");
        float target = Load<FloatVariable>("Variables/TotalDifferenceToWin" + name).Value;
        Assert.Equal(("Game", mode), (Host.ActiveScene, config.CurrentMode));
        Assert.StartsWith(name, config.BoardModel.name);
        Assert.Equal(name, config.PoolTileModel.name);
        // Random may draw any target from the base value up to twice that value; every other mode
        // must use the base value exactly.
        Assert.InRange(config.TotalDifferenceToWin.Value, target, mode == GameMode.Random ? 2 * target : target);
        Assert.Contains("PoolButton5: ", screen);
        // The progress slider spans twice the target, so a target of 50 gives a maximum of 100.
        Assert.Equal(config.TotalDifferenceToWin.Value * 2, Find<Slider>().maxValue);
    }

    [Fact]
    public void ARankedMatchSavesAndReportsItsMetricsAndTheMenuShowsThem()
    {
        Open("Main");
        Run("click RankedButton", "click AIToggle");
        var end = Component<TextMeshProUGUI>("EndTitleText");
        // Polls in 10 s steps, at most 60 times, until EndTitleText is filled, meaning the match
        // has ended.
        for (int i = 0; i < 60 && string.IsNullOrEmpty(end.text); i++)
            Run("wait 10");
        Assert.NotEmpty(end.text);

        // After one ranked match, exactly one of the two result files exists and holds 1.
        Assert.Equal(1, (File.Exists(Path.Combine(SaveFolder, "Victories.json")) ? Saved("Victories") : 0)
                      + (File.Exists(Path.Combine(SaveFolder, "Defeats.json")) ? Saved("Defeats") : 0));
        Assert.True(Saved("ShortestMatch") > 0);
        // With a single match recorded, the shortest and longest match lengths are the same value.
        Assert.Equal(Saved("ShortestMatch"), Saved("LongestMatch"));
        Assert.InRange(Saved("BiggestTurnScore"), 1, Saved("BiggestScore"));
        Assert.Equal(Saved("BiggestScore"), PlayGamesPlatform.ReportedScores["YOUR_LEADERBOARD_ID_BIGGEST_SCORE"]);
        Assert.Equal(Saved("LongestMatch"), PlayGamesPlatform.ReportedScores["YOUR_LEADERBOARD_ID_LONGEST_MATCH"]);
        Assert.Equal(Saved("RankedWinStreak"), PlayGamesPlatform.ReportedScores["YOUR_LEADERBOARD_ID_RANKED_WIN_STREAK"]);
        // At least one effect's leaderboard file must have been written during the match.
        Assert.Contains(Resources.LoadAll<EffectModel>("Models/Effects"), e => File.Exists(Path.Combine(SaveFolder, e.Leaderboard.name + ".json")));
        // Every leaderboard with a saved file was reported, and nothing else was, so the two
        // counts match.
        Assert.Equal(PlayGamesPlatform.ReportedScores.Count, Resources.LoadAll<Leaderboard>("Leaderboards").Count(b => File.Exists(Path.Combine(SaveFolder, b.name + ".json"))));

        Open("Main");
        Run("click LeaderboardsButton");
        // The leaderboards screen logs a header and then one "key: value" line per reported score,
        // in the dictionary's enumeration order.
        Assert.Contains("Leaderboards:" + NL + string.Concat(PlayGamesPlatform.ReportedScores.Select(s => s.Key + ": " + s.Value + NL)), Log);
    }

    [Fact]
    public void SoundAndMusicSwitchesAreSavedAndObeyed()
    {
        Open("Main");
        AudioSource music = Component<AudioSource>("AudioMainMusic");
        Run("click SettingsButton", "click MusicButton");
        Assert.False(music.isPlaying);
        // The music switch is written to AudioSettings.json right away, not only when the screen
        // is left.
        Assert.Matches("\"m_IsMusicOn\": false", File.ReadAllText(Path.Combine(SaveFolder, "AudioSettings.json")));
        Run("click MusicButton");
        Assert.True(music.isPlaying);

        // One back press, one click.
        int before = Log.Length;
        Run("wait 1", "click SettingsBackButton");
        Assert.Equal("Sound played: Click (AudioMainSound)", Assert.Single(Regex.Matches(Log.Substring(before), "Sound played.*")).Value);
        Run("click SettingsButton");

        // With sound switched off, leaving settings plays no click on any of the AudioMainSound
        // sources.
        Run("click MusicButton", "click SoundButton", "wait 1", "click SettingsBackButton");
        Assert.DoesNotContain(GameObject.Find("AudioMainSound").GetComponents<AudioSource>(), s => s.isPlaying);

        // After the reset and reload, both switches read Off and the music stays silent, so the
        // state came back from the saved settings.
        Host.Reset();
        Open("Main");
        string screen = Run("wait 5", "show");
        Assert.Contains("MusicText: Music:  / Off" + NL, screen);
        Assert.Contains("SoundText: Sound:  / Off" + NL, screen);
        Assert.False(Component<AudioSource>("AudioMainMusic").isPlaying);
    }

    [Fact]
    public void TheFontSwapIsSavedAndApplied()
    {
        Open("Main");
        Run("click FontButton");
        // One press selects the second entry of the font list for the sample text.
        Assert.Same(Load<FontsHexroes>("Fonts/FontsHexroes").m_FontAssets[1], Component<TextMeshProUGUI>("FontSampleText").font);

        Host.Reset();
        Open("Main");
        // The label counts from one, so the font at index 1 reads "Font: 2"; one more press wraps
        // it to "Font: 1".
        Assert.Contains("FontText: Font: 2" + NL, Run("show"));
        Assert.Same(Load<FontsHexroes>("Fonts/FontsHexroes").m_FontAssets[1], Component<TextMeshProUGUI>("FontSampleText").font);
        Assert.Contains("FontText: Font: 1" + NL, Run("click FontButton", "show"));
    }

    [Fact]
    public void ALanguageSwitchInAGameRelocalizesItsTextsAndTheMenu()
    {
        Open("Main");
        // Switching language from the in-game pause settings relocalizes the texts already on
        // screen, turn text included.
        string screen = Run("click TwoPlayersButton", "wait 6", "click PauseButton", "click LanguageButton", "show");
        Assert.Contains("LanguageText: Português" + NL, screen);
        Assert.Contains("YouTurnText: Sua vez" + NL, screen);
        Assert.Contains("SoundText: Som:  / Ligado" + NL, screen);

        // The first Escape closes the pause screen and the second leaves the game for Main, where
        // the menu and credits texts are in Portuguese too.
        screen = Run("key Escape", "key Escape", "wait 1", "show");
        Assert.Equal("Main", Host.ActiveScene);
        Assert.Contains("MusicByText: Música de Elias Vantor" + NL, screen);
        Assert.Contains("GameDesignText: <b>Design e código</b>", screen);
    }

    [Fact]
    public void TheCreditsShowEachHeadingOverItsNames()
    {
        Open("Main");
        // Each credits element shows a bold heading, then " / " and its names.
        string screen = Run("click CreditsButton", "show");
        Assert.Equal("Credits", CurrentScreen());
        Assert.Contains("GameDesignText: <b>Game design and code</b> / The game team" + NL, screen);
        Assert.Contains("CreditsMusicText: <b>Music</b> / Elias Vantor" + NL, screen);
        Assert.Contains("SpecialThanksText: <b>Special thanks</b> / Everyone who played the early builds", screen);
    }

    [Fact]
    public void TheFadePanelAndTheButtonsPressTextFollowThePlayer()
    {
        Open("Main");
        GameObject fade = GameObject.Find("FadePanel");
        Run("wait 1.1");
        // About a second after opening, the panel is fully transparent and parked at x 10000.
        Assert.Equal((0f, 10000f), (fade.GetComponent<Image>().color.a, fade.transform.localPosition.x));
        // Fading in brings it back to x 0 and to 0.8 alpha within 0.6 s.
        fade.GetComponent<FadePanel>().FadeInAnimation();
        Run("wait 0.6");
        Assert.Equal(0.8f, fade.GetComponent<Image>().color.a, 3);
        Assert.Equal(0f, fade.transform.localPosition.x);

        Image image = Component<Image>("RankedButton");
        Run("hover RankedButton");
        // Hovering raises the red channel from 0.5 to 0.6, and leaving puts it back.
        Assert.Equal(0.6f, image.color.r, 3);
        Run("leave RankedButton");
        Assert.Equal(0.5f, image.color.r, 3);

        var press = Component<AnimationButtonPressText>("RankedButton");
        Transform text = GameObject.Find("RankedButtonText").transform;
        // Pressing drops the label by 20 units. Once the button is not interactable, a press
        // leaves it at 0, which also shows that UpAnimation had restored it.
        press.DownAnimation();
        Assert.Equal(-20f, text.localPosition.y);
        press.UpAnimation();
        Component<Button>("RankedButton").interactable = false;
        press.DownAnimation();
        Assert.Equal(0f, text.localPosition.y);
    }

    [Fact]
    public void ThePlatformFilterAndTheMonsterPoolerBuildTheirParts()
    {
        Open("Main");
        var phoneOnly = new GameObject("PhoneOnly");
        // This target list holds only Android, so the object is destroyed on this platform;
        // Unity's == null is true for destroyed objects.
        phoneOnly.AddComponent<DestroyNonTargetsPlat>().Set("TargetPlatforms", new[] { RuntimePlatform.Android });
        Run("wait 0.1");
        Assert.True(phoneOnly == null);
        Assert.NotNull(GameObject.Find("LeaderboardsButton"));

        var monster = Find<MinionGreenAnimationController>();
        // The pooled monster sits two levels below Menu, and its second eye is a direct child of
        // the monster.
        Assert.Same(GameObject.Find("Menu").transform, monster.transform.parent.parent);
        Assert.Equal(2, monster.EyesTransforms.Length);
        Assert.Same(monster.transform, monster.EyesTransforms[1].parent);
        Vector3 rest = monster.EyesTransforms[1].localPosition;
        monster.GoDownEyesAnimation();
        // Each call to GoDownEyesAnimation lowers the eye by 0.1, and Reset restores the rest
        // position even after two calls.
        Assert.Equal(rest.y - 0.1f, monster.EyesTransforms[1].localPosition.y, 4);
        monster.GoDownEyesAnimation();
        monster.Reset();
        Assert.Equal(rest, monster.EyesTransforms[1].localPosition);

        monster.SetEyesColor(Color.red);
        monster.SetBodyColor(Color.black);
        Assert.All(monster.EyesSpriteRenderers, r => Assert.Equal(Color.red, r.color));
        Assert.Equal(Color.black, monster.BodyRenderer.color);
    }

    [Fact]
    public void LeaderboardMetricsMoveOnlyInRankedButResetInAnyMode()
    {
        // Leaderboards save and report only while the configuration is in ranked mode.
        var config = Load<GameConfiguration>("GameConfiguration");
        Leaderboard shortest = Load<Leaderboard>("Leaderboards/ShortestMatch");
        Leaderboard longest = Load<Leaderboard>("Leaderboards/LongestMatch");
        Leaderboard streak = Load<Leaderboard>("Leaderboards/RankedWinStreak");

        // In campaign mode, none of the three metrics writes a file or reports a score.
        config.SetupCampaignGame();
        shortest.ChangeMetricSmallBetter(9);
        longest.ChangeMetricLargeBetter(9);
        streak.Increment();
        Assert.Empty(PlayGamesPlatform.ReportedScores);
        Assert.Empty(Directory.GetFiles(SaveFolder, "*.json"));

        // Smaller is better, but a stored 0 is no score yet and takes any value.
        config.SetupRankedGame();
        // 15 is worse than the stored 12 and is dropped; 9 is better, so it is both saved and
        // reported.
        shortest.ChangeMetricSmallBetter(12);
        shortest.ChangeMetricSmallBetter(15);
        Assert.Equal(12, Saved("ShortestMatch"));
        shortest.ChangeMetricSmallBetter(9);
        Assert.Equal(9, Saved("ShortestMatch"));
        Assert.Equal(9, PlayGamesPlatform.ReportedScores["YOUR_LEADERBOARD_ID_SHORTEST_MATCH"]);

        // Larger is better here: 5 leaves 9 in place, and 15 replaces it.
        longest.ChangeMetricLargeBetter(9);
        longest.ChangeMetricLargeBetter(5);
        Assert.Equal(9, Saved("LongestMatch"));
        longest.ChangeMetricLargeBetter(15);
        Assert.Equal(15, Saved("LongestMatch"));

        // The abomination reports the power it now has.
        var abomination = new RuntimeTile(null) { TileModel = Load<TileModel>("Models/Tiles/Abomination") };
        // Resolving the abomination's effect records its power at that moment in
        // BiggestAbomination.
        abomination.TileModel.Effect.Resolve(abomination);
        Assert.Equal(abomination.Power, Saved("BiggestAbomination"));

        // Increment adds its argument, or 1 by default, so 2 and then 1 makes 3.
        streak.Increment(2);
        streak.Increment();
        Assert.Equal(3, Saved("RankedWinStreak"));
        // A reset saves and reports 0 even in campaign mode.
        config.SetupCampaignGame();
        streak.ResetMetric();
        Assert.Equal(0, Saved("RankedWinStreak"));
        Assert.Equal(0, PlayGamesPlatform.ReportedScores["YOUR_LEADERBOARD_ID_RANKED_WIN_STREAK"]);
    }

    [Fact]
    public void TheLanguageCycleWrapsAndAnUnlistedLanguageCountsAsTheFirst()
    {
        var languages = Load<Languages>("Settings/Languages");
        // Per the test name, French is not in the list and counts as the first entry. The next
        // step is Portuguese, and the one after that wraps back to English.
        PlayerPrefs.SetString("PrefCurrentLanguage", "French");
        Assert.Equal(SystemLanguage.French, languages.CurrentLanguage);
        languages.SetNextLanguage();
        Assert.Equal(SystemLanguage.Portuguese, languages.CurrentLanguage);
        languages.SetNextLanguage();
        Assert.Equal(SystemLanguage.English, languages.CurrentLanguage);

        // The localization's test language holds over the saved one.
        Host.Build(() =>
        {
            var localization = new GameObject("Localization").AddComponent<Localization>();
            localization.Languages = languages;
            localization.Test = true;
            localization.TestLanguage = SystemLanguage.Portuguese;
        });
        Assert.Equal("Música de", Localization.Instance.Get(LocalizationIds.MusicBy));
    }
}
