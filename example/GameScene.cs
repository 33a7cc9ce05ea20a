/*
 * Builds the whole Game scene in code. Shared assets are loaded once, each object is made with
 * SceneKit helpers, and its serialized fields are filled by name through chained Set calls that
 * return the component. Each component is created before anything that holds a reference to it,
 * which is why the helpers below return what they build for Build to pass on. Game-state event
 * assets are connected to listener methods with Listen, and buttons to actions with Button. The
 * two game controllers share one wiring and differ only in their player component and the
 * computer's play delay.
 */
using System.Collections.Generic;
using System.Linq;
using ca.HenrySoftware;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// Builds the Game scene's objects with their serialized fields, in the order the scene starts
/// them: the offline server first and the two players last.
/// </summary>
public static class GameScene
{
    public static void Build()
    {
        // Each of these assets is loaded once and the same instance is handed to many components,
        // so a change such as the game mode set on the configuration is seen by all of them.
        var config = Asset<GameConfiguration>("GameConfiguration");
        var screens = Asset<ScreenNavigationController>("Screens/ScreenNavigationController");
        var palette = Asset<PaletteOfColors>("Colors/PaletteOfColors");
        var audioSettings = Asset<AudioSettings>("Settings/AudioSettings");
        var shiftDelay = Asset<FloatVariable>("Variables/DelayPoolTileShiftAnim");
        var secondPlayerTime = Asset<FloatVariable>("Variables/TimeUntilSecondPlayer");
        // The same list of tile models goes to the pool and to both game controllers.
        List<TileModel> models = Resources.LoadAll<TileModel>("Models/Tiles").ToList();
        // Leaderboard assets are looked up by name under Leaderboards/, for the server here and
        // for the end-game panel.
        System.Func<string, Leaderboard> board = name => Asset<Leaderboard>("Leaderboards/" + name);

        Add<Localization>("Localization").Languages = Asset<Languages>("Settings/Languages");

        // The chain returns the server itself, so later buttons and events can call Pause and
        // UnPause on it.
        ServerOffline server = Add<ServerOffline>("ServerOffline")
            .Set("AbominationCurrentValue", Asset<FloatVariable>("Variables/AbominationCurrentValue"))
            .Set("m_GameConfiguration", config)
            .Set("m_MaxMachesUntilReload", 3)
            .Set("DelayPoolTileShiftAnim", shiftDelay)
            .Set("TimeToStartNextTurn", 1.5f)
            .Set("TimeAfterPlayerTakeAnAction", 3f)
            .Set("TimeUntilTheStartFirstTurn", 4f)
            .Set("TurnDuration", Asset<FloatVariable>("Variables/TurnDuration"))
            .Set("m_BuffTile", board("BiggestEmptyTile"))
            .Set("m_BiggestScore", board("BiggestScore"))
            .Set("m_BiggestTurnScore", board("BiggestTurnScore"))
            .Set("m_ResetableLeaderboards", new Leaderboard[0]);

        Camera camera = Add<Camera>("Main Camera");
        // Both scenes use a 1080 by 1920 portrait canvas. The score bar, fade panel, end-game
        // panel and the end-turn and pause buttons are its children.
        RectTransform canvas = (RectTransform)Make("Canvas", null, true).transform;
        canvas.sizeDelta = new Vector2(1080, 1920);

        GameObject soundObject = Make("AudioGameSound");
        AudioGameSound sound = soundObject.AddComponent<AudioGameSound>()
            .Set("m_AudioSettings", audioSettings)
            .Set("m_ClickSound", Asset<AudioClip>("Audio/Click"))
            .Set("m_ScorePoints", Asset<AudioClip>("Audio/ScorePoints"))
            .Set("m_ShiftPool", Asset<AudioClip>("Audio/ShiftPool"))
            .Set("m_NewTilePool", Asset<AudioClip>("Audio/NewTilePool"));
        for (int i = 0; i < 4; i++)
            soundObject.AddComponent<AudioSource>();

        Effects effects = Add<Effects>("PixelEffects");
        AnimationTilesObjectPooler pooler = Add<AnimationTilesObjectPooler>("AnimationPooler");

        // The settings controller's transform becomes the parent of the Resume and MainMenu
        // buttons below.
        SettingsController settings = SettingsPanel.Build("Settings", audioSettings);

        // The score bar: a slider whose fill the two second bars follow.
        GameObject sliderObject = Make("ScoreSlider", canvas, true);
        var sliderRect = (RectTransform)sliderObject.transform;
        sliderRect.sizeDelta = new Vector2(800, 60);
        sliderRect.anchoredPosition = new Vector2(0, 800);
        Slider slider = sliderObject.AddComponent<Slider>();
        // The fill is a new child whose RectTransform is also handed to both second score bars, so
        // they follow the same rectangle the slider resizes.
        slider.fillRect = (RectTransform)Make("Fill", sliderObject.transform, true).transform;
        Image handle = Make("Handle", sliderObject.transform, true).AddComponent<Image>();
        TextMeshPro scorePowerText = Text("ScorePowerText");
        // This one animator on the score power text is given to both the score controller and the
        // board.
        Animator scoreAnimator = scorePowerText.gameObject.AddComponent<Animator>();
        ScoreController score = Add<ScoreController>("Score")
            .Set("m_Canvas", canvas).Set("m_Camera", camera).Set("m_ColorPallete", palette)
            .Set("m_PowerText", scorePowerText).Set("m_AnimatorPowerText", scoreAnimator)
            .Set("m_Slider", slider).Set("m_SliderRectTransform", sliderRect).Set("m_Handle", handle)
            .Set("m_GameConfiguration", config).Set("DelayForOnEndedTurn", 0.5f);
        // Two bars are made, blue first. Each is told its side through isBlue, and both read the
        // same score controller and second-player time.
        foreach (bool isBlue in new[] { true, false })
        {
            GameObject bar = Make(isBlue ? "SecondScoreBarBlue" : "SecondScoreBarOrange", sliderObject.transform, true);
            bar.AddComponent<SecondScoreBarView>()
                .Set("m_ScoreController", score).Set("m_Fill", slider.fillRect).Set("m_RectTransform", bar.transform)
                .Set("m_TimeUntilSecondPlayer", secondPlayerTime).Set("isBlue", isBlue);
        }

        // The turn dialog bounces to 1.1 scale while the score dialog keeps scale one. Both take
        // their text ids from LocalizationIds.
        DialogTurn dialogTurn = Dialog<DialogTurn>("DialogTurn", new Vector3(1.1f, 1.1f, 1))
            .Set("m_GameConfiguration", config).Set("DelayForPlayerTurn", 1.5f).Set("DelayRefreshPool", 0.5f)
            .Set("YourTurn", LocalizationIds.YourTurn).Set("PutOnBoard", LocalizationIds.PutOnBoard)
            .Set("EnemyTurn", LocalizationIds.EnemyTurn).Set("RefreshPool", LocalizationIds.RefreshPool)
            .Set("Player1Turn", LocalizationIds.Player1Turn).Set("Player2Turn", LocalizationIds.Player2Turn)
            .Set("PoolTile", LocalizationIds.PoolTile);
        DialogScore dialogScore = Dialog<DialogScore>("DialogScore", Vector3.one)
            .Set("m_GameConfiguration", config).Set("DelayUpdateBoardOff", 2f)
            .Set("Board", LocalizationIds.Board).Set("PlayTile", LocalizationIds.PlayTile)
            .Set("EnemyPlayed", LocalizationIds.EnemyPlayed).Set("MoreTiles", LocalizationIds.MoreTiles)
            .Set("YouTurn", LocalizationIds.YouTurn).Set("EndofTurn", LocalizationIds.EndofTurn)
            .Set("EndOfEnemyTurn", LocalizationIds.EndOfEnemyTurn).Set("EndofYourTurn", LocalizationIds.EndofYourTurn);
        GameObject tipsObject = Make("DialogTips");
        // The tips text moves between two positions over one second and waits eight seconds. Its
        // two tip strings are fixed here.
        DialogTipsSystem tips = tipsObject.AddComponent<DialogTipsSystem>()
            .Set("StartPosition", new Vector3(0, -9, 0)).Set("EndPosition", new Vector3(0, -7, 0))
            .Set("TimeMoviment", 1f).Set("WaitTime", 8f).Set("m_Text", tipsObject.AddComponent<TextMeshPro>())
            .Set("m_AllTips", new[] { "Tip: click a class tile once to see its targets, twice to use it.",
                                      "Tip: tiles on your side score their power at the end of your turn." });

        // The pool buttons' listeners sit on the description window's parent.
        GameObject poolListeners = Make("PoolListeners");
        // The description window is built before the board and the pool buttons because both hold
        // a reference to it.
        DialogDescription description = DescriptionWindow(poolListeners.transform, settings, config);

        // The tile view prefab must exist before the board, which takes it as m_PrefabTileView.
        GameObject tileViewPrefab = TileViewPrefab(palette);
        // Both controllers are created now, still bare, because the board needs them. Their fields
        // and players are filled in at the end of Build.
        var controller = Make("Player").AddComponent<GameController>();
        var controllerP2 = Make("AI").AddComponent<GameControllerP2>();

        BoardClientController boardView = Add<BoardClientController>("Board")
            .Set("m_GameConfiguration", config).Set("m_AnimationPooler", pooler)
            .Set("m_PrefabTileView", tileViewPrefab).Set("m_TimeUntilSecondPlayer", secondPlayerTime)
            .Set("m_AnimatorPowerText", scoreAnimator).Set("m_SoundHandler", sound)
            .Set("TimeUntilBounceTileWhenEntersOnBoard", 0.2f).Set("DelayForOnEndedTurn", 0.5f)
            .Set("m_Slider", slider).Set("m_SliderRectTransform", sliderRect).Set("m_Canvas", canvas)
            .Set("m_Camera", camera).Set("m_ColorPallete", palette).Set("m_PowerText", scorePowerText)
            .Set("m_DescriptionWindow", description).Set("m_Controller", controller).Set("m_ControllerP2", controllerP2);

        GameObject poolObject = Make("Pool");
        // Six pool slots are built, and PoolButton gives only the first three a big border.
        var buttons = new PoolTileButton[6];
        for (int i = 0; i < buttons.Length; i++)
            buttons[i] = PoolButton(i, poolObject.transform, pooler, description, sound);
        // The pool starts with m_CurrentSelection at -1 and shares the shift delay asset with the
        // server.
        PoolTileClientController pool = poolObject.AddComponent<PoolTileClientController>()
            .Set("m_PoolTileButtons", buttons).Set("m_CurrentSelection", -1).Set("m_AllModels", models)
            .Set("delayForInitializeAnimation", 0.5f).Set("m_GameConfiguration", config)
            .Set("m_SoundHandler", sound).Set("DelayPoolTileShiftAnim", shiftDelay);
        for (int i = 0; i < buttons.Length; i++)
        {
            // The loop variable is copied because a for loop has one shared i. The lambdas run
            // after the loop, so without the copy they would all see 6, which is past the last
            // slot.
            int slot = i;
            // Each PoolButtonN event selects slot N in the pool, tells the turn dialog, then shows
            // that button's description, in that order.
            Listen(poolListeners, Asset<GameEvent>("Events/PoolButton" + i),
                   () => pool.SelectTileFromPosition(slot), dialogTurn.OnButtonSelected, buttons[slot].ShowDescription);
        }

        FadePanel fade = FadePanel(canvas);
        // The fade panel is made first because the end-game panel holds it.
        EndGameController endGame = EndGamePanel(canvas, fade, config, board);

        GameObject events = Make("GameEvents");
        // Handlers that ignore the game state are wrapped in lambdas so every listener fits the
        // event's signature.
        Listen(events, Asset<GameStateEvent>("Events/OnInitializeGame"), boardView.OnInitialize, pool.OnInitialize,
               s => dialogTurn.OnInitializeGame(), s => dialogScore.OnInitializeGame(), s => tips.OnInitializeGame());
        Listen(events, Asset<GameStateBoolEvent>("Events/OnBeganTurn"), boardView.OnBeganTurn, pool.OnBeganTurn,
               dialogTurn.OnBeganTurn, dialogScore.OnBeganTurn, description.Reset);
        Listen(events, Asset<GameStateBoolEvent>("Events/OnEndTurn"), boardView.OnEndTurn, score.OnEndedTurn,
               dialogScore.OnEndedTurn, dialogTurn.OnEndedTurn);
        // OnFinishGame passes two values, and the board, score and navigation handlers drop both.
        Listen(events, Asset<GameStateBoolEvent>("Events/OnFinishGame"), endGame.OnFinishGame,
               (s, w) => boardView.OnFinishGame(), (s, w) => score.OnFinishGame(), pool.OnFinishGame,
               (s, w) => screens.GoEndGameScreen());
        Listen(events, Asset<GameEventBool>("Events/OnActionTaken"), dialogScore.OnActionTaken);
        // Leaving the in-game settings through its back event also unpauses the server, as the
        // Resume button does.
        Listen(events, Asset<GameEvent>("Events/OnBackButtonSettingsScreenGame"), server.UnPause);

        // With two players on one device the button ends either player's turn; never the computer's.
        Button("EndTurnButton", canvas, controller.StopTurn, () => { if (config.IsLocal2Players) controllerP2.StopTurn(); });
        // Pausing stops the server before the settings screen opens. Resume undoes both in reverse
        // order.
        Button("PauseButton", canvas, server.Pause, screens.GoSettingsScreenGame);
        Button("ResumeButton", settings.transform, server.UnPause, screens.GoGameScreen);
        Button("MainMenuButton", settings.transform, screens.LoadMainScreen);
        // Play again lets the end-game panel react first, then starts a new game on the player's
        // controller, then returns to the game screen.
        Button("PlayAgainButton", endGame.transform, endGame.PressButtonPlayAgain, controller.StartNewGame, screens.GoGameScreen);
        Add<BackButtonInput>("BackButton").Set("m_ScreenController", screens);
        // This one toggle is shared by both controllers through AiToggle.
        Toggle aiToggle = Add<Toggle>("AIToggle");

        // The players come last, so that every view has started before the match begins.
        var player = controller.gameObject.AddComponent<PlayerOffline>();
        // PlayerAI is stored as a PlayerOffline in the tuple below, and GameControllerP2 as a
        // GameController, so the loop treats both pairs alike.
        var playerAI = controllerP2.gameObject.AddComponent<PlayerAI>();
        foreach ((GameController c, PlayerOffline p) in new (GameController, PlayerOffline)[] { (controller, player), (controllerP2, playerAI) })
        {
            // Each player points at the server and back at its own controller.
            p.Set("m_ServerOffline", server).Set("m_GameController", c);
            // Both controllers get the same assets, views and event assets, so either one can
            // raise the game-wide events.
            c.Set("m_AllModels", models).Set("m_PoolTileController", pool).Set("m_BoardController", boardView)
             .Set("m_ScoreController", score).Set("m_PixelEffects", effects).Set("m_ScreenController", screens)
             .Set("m_Player", p).Set("m_ColorPallete", palette).Set("TimeToInterateMultipleAnimationEffect", 0.3f)
             .Set("m_GameScreen", Asset<GameScreen>("Screens/GameScreen")).Set("TimeToTriggerEntersTheBoard", 1f)
             .Set("m_GameConfiguration", config).Set("m_SoundHandler", sound)
             .Set("m_OnInitializeGameEvent", Asset<GameStateEvent>("Events/OnInitializeGame"))
             .Set("m_OnBeganTurnEvent", Asset<GameStateBoolEvent>("Events/OnBeganTurn"))
             .Set("m_OnEndTurnEvent", Asset<GameStateBoolEvent>("Events/OnEndTurn"))
             .Set("m_OnFinishGameEvent", Asset<GameStateBoolEvent>("Events/OnFinishGame"))
             .Set("m_OnActionTaken", Asset<GameEventBool>("Events/OnActionTaken"));
            c.AiToggle = aiToggle;
        }
        // The computer plays only once the pool has shifted (1 s delay, then 0.5 s of moves):
        // a play during the shift cuts the pool's animation chain and leaves the slots wrong.
        controllerP2.Set("TimeToPlayAITurn", new Vector2(2f, 3f));
    }

    static T Dialog<T>(string name, Vector3 bounceScale) where T : Dialog
    {
        // Dialogs are made with the same flag as the canvas and the other screen elements. Each
        // keeps its text and its rect transform on one object.
        GameObject go = Make(name, null, true);
        return go.AddComponent<T>().Set("BounceScale", bounceScale).Set("timeForBounce", 0.6f)
            .Set("m_TextDialog", go.AddComponent<TextMeshPro>()).Set("m_RectTransform", go.transform);
    }

    static DialogDescription DescriptionWindow(Transform parent, SettingsController settings, GameConfiguration config)
    {
        GameObject go = Make("DialogDescription", parent);
        // The two fixed labels translate themselves through LocalizationText, while the window
        // writes the other texts.
        TextMeshPro youTurn = Text("YouTurnText", go.transform);
        youTurn.gameObject.AddComponent<LocalizationText>().Set("m_Id", LocalizationIds.YouTurn);
        TextMeshPro scoreText = Text("ScoreText", go.transform);
        scoreText.gameObject.AddComponent<LocalizationText>().Set("m_Id", LocalizationIds.Score);
        // Keywords resolve to assets under Keywords/ and keep this order.
        string[] keywords = { "Activate", "Ally", "Enemy", "Destroy" };
        Animator fade = go.AddComponent<Animator>();
        // The window is added before the animation event because the event's callback is one of
        // the window's methods.
        DialogDescription window = go.AddComponent<DialogDescription>();
        // The fade clip's event lets the window write again when the fade ends.
        fade.AddEvent("fade_text_description", 1f, window.ResetTextAnimation);
        return window
            .Set("KeyWords", keywords.Select(k => Asset<KeyWordText>("Keywords/" + k)).ToArray())
            .Set("m_TitleText", Text("TitleText", go.transform)).Set("m_DescriptionText", Text("DescriptionText", go.transform))
            .Set("m_TypeText", Text("TypeText", go.transform)).Set("m_PowerText", Text("PowerText", go.transform))
            .Set("m_FlavorText", Text("FlavorText", go.transform)).Set("m_Animator", fade)
            .Set("m_YouTurnText", youTurn).Set("m_ScoreText", scoreText).Set("m_Settings", settings)
            .Set("GameConfiguration", config)
            .Set("LocalizationScore", LocalizationIds.Score).Set("LocalizationType", LocalizationIds.Type);
    }

    static GameObject TileViewPrefab(PaletteOfColors palette)
    {
        // The hierarchy is built inside the callback, and its root is returned for
        // Host.BuildPrefab. Every view made from it shares the one palette.
        return Host.BuildPrefab(() =>
        {
            GameObject root = Make("TileView");
            TileView view = root.AddComponent<TileView>();
            // The clickable part is a child that points back at the view on the root.
            Add<TileViewButton>("TileViewButton", root.transform).Set("m_TileView", view);
            view.Set("m_PowerText", Text("PowerText", root.transform))
                .Set("m_BoarderPowerText", Text("BoarderPowerText", root.transform))
                .Set("m_BoardPosition", Text("BoardPositionText", root.transform))
                .Set("m_Background", Add<SpriteRenderer>("Background", root.transform))
                .Set("m_Animation", Make("Animation", root.transform).transform)
                .Set("m_MyBoarder", Make("Boarder", root.transform).transform)
                .Set("m_Animator", root.AddComponent<Animator>())
                .Set("m_ColorPallete", palette)
                .Set("m_PurpleParticleSystem", Add<ParticleSystem>("PurpleParticles", root.transform))
                .Set("TimeToMoveTextToScorePosition", 0.5f);
            return root;
        });
    }

    static PoolTileButton PoolButton(int index, Transform parent, AnimationTilesObjectPooler pooler, DialogDescription description, AudioGameSound sound)
    {
        // Each button's name and event both carry its index, matching the PoolButtonN listeners
        // set up in Build.
        GameObject go = Make("PoolButton" + index, parent);
        SpriteRenderer background = Add<SpriteRenderer>("Background", go.transform);
        PoolTileButton button = go.AddComponent<PoolTileButton>()
            .Set("m_AnimationPooler", pooler).Set("m_Background", background)
            .Set("m_BackgroundTranform", background.transform).Set("m_Animation", Make("Animation", go.transform).transform)
            .Set("m_DescriptionWindow", description).Set("m_ButtonEvent", Asset<GameEvent>("Events/PoolButton" + index))
            .Set("m_PowerText", Text("PowerText", go.transform)).Set("m_Boarder", Make("Boarder", go.transform).transform)
            .Set("m_SoundHandler", sound);
        // m_Transform and m_BigBoarder are assigned directly rather than through Set.
        button.m_Transform = go.transform;
        // Slots 0 to 2 get a big border, and slots 3 to 5 leave it unset.
        if (index < 3)
            button.m_BigBoarder = Add<SpriteRenderer>("BigBoarder", go.transform);
        return button;
    }

    static FadePanel FadePanel(Transform canvas)
    {
        GameObject go = Make("FadePanel", canvas, true);
        // The panel is a black image. MainScene builds an identical one inline.
        go.AddComponent<Image>().color = Color.black;
        return go.AddComponent<FadePanel>().Set("m_RectTransform", go.transform).Set("AlphaFade", 0.8f).Set("TimeFade", 0.5f);
    }

    static EndGameController EndGamePanel(Transform canvas, FadePanel fade, GameConfiguration config, System.Func<string, Leaderboard> board)
    {
        GameObject go = Make("EndGame", canvas, true);
        // The end-game panel writes into five UI texts and starts with an empty string dictionary.
        // It also gets five leaderboards: victories, defeats, shortest and longest match, and the
        // ranked win streak.
        return go.AddComponent<EndGameController>()
            .Set("m_TextTitle", UIText("EndTitleText", go.transform)).Set("m_TextYourPoints", UIText("YourPointsText", go.transform))
            .Set("m_TextEnemyPoints", UIText("EnemyPointsText", go.transform)).Set("m_TextTotalPoints", UIText("TotalPointsText", go.transform))
            .Set("m_TextGold", UIText("GoldText", go.transform)).Set("m_AllTexts", new SerializableDictionaryStringString())
            .Set("ScorePercentage", 5).Set("m_FadePanel", fade).Set("m_GameConfigurations", config)
            .Set("m_Victories", board("Victories")).Set("m_Defeats", board("Defeats"))
            .Set("m_ShortestMatch", board("ShortestMatch")).Set("m_LongestMatch", board("LongestMatch"))
            .Set("m_RankedWinStreak", board("RankedWinStreak"))
            .Set("YouWon", LocalizationIds.YouWon).Set("YouLost", LocalizationIds.YouLost)
            .Set("YourScore", LocalizationIds.YourScore).Set("EnemysScore", LocalizationIds.EnemysScore)
            .Set("TotalScore", LocalizationIds.TotalScore).Set("BluePlayerWon", LocalizationIds.BluePlayerWon)
            .Set("OrangePlayerWon", LocalizationIds.OrangePlayerWon).Set("BluePlayersScore", LocalizationIds.BluePlayersScore)
            .Set("OrangePlayersScore", LocalizationIds.OrangePlayersScore);
    }
}
