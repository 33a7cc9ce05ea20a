/*
 * Drives the visible hex board. At Start it instantiates a TileView for each grid cell, keeps only
 * the views within the configured rings around the centre, and wires sound, controllers, the
 * description window and clear-target events into them. OnInitialize, OnBeganTurn, OnEndTurn and
 * OnFinishGame take the game state and find views by cubic coordinates to update them.
 * m_BoardState records which tiles this client already shows, and it decides whether an arriving
 * tile bounces in place or jumps to its position. Much of the work is deferred through LeanTween
 * delayed calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BoardClientController : MonoBehaviour
{
    [SerializeField] private GameConfiguration m_GameConfiguration = null;
    [SerializeField] private AnimationTilesObjectPooler m_AnimationPooler = null;
    [SerializeField] private GameObject m_PrefabTileView = null;
    [SerializeField] private List<TileView> m_AllTileViews = new List<TileView>();
    [SerializeField] private FloatVariable m_TimeUntilSecondPlayer = null;
    [SerializeField] private Animator m_AnimatorPowerText = null;
    [SerializeField] private AudioGameSound m_SoundHandler = null;

    /// <summary>
    /// Per-tile stagger in OnBeganTurn: enabled tile i starts after i times this value, so 0.2
    /// gives starts at 0, 0.2 and 0.4 s.
    /// </summary>
    [SerializeField] private float TimeUntilBounceTileWhenEntersOnBoard = 0;
    /// <summary>
    /// Seconds OnEndTurn waits before scoring the current player's tiles.
    /// </summary>
    [SerializeField] private float DelayForOnEndedTurn = 0;

    [SerializeField] private Slider m_Slider = null;
    [SerializeField] private RectTransform m_SliderRectTransform = null;
    [SerializeField] private RectTransform m_Canvas = null;
    [SerializeField] private Camera m_Camera = null;
    [SerializeField] private PaletteOfColors m_ColorPallete = null;


    [SerializeField] private TextMeshPro m_PowerText = null;
    [SerializeField] private DialogDescription m_DescriptionWindow = null;

    /// <summary>
    /// Created in Start, so ComputeTilesScores can only run after Start.
    /// </summary>
    private AnimMoveFromBoardScore m_AnimationMoveToScore = null;
    private BoardStartAnimation boardStartAnimation = new BoardStartAnimation();
    /// <summary>
    /// Tiles this client has placed on the board. OnBeganTurn looks them up by position when its
    /// delayed calls fire.
    /// </summary>
    private List<RuntimeTile> m_BoardState = new List<RuntimeTile>();

    [SerializeField] private GameController m_Controller = null;
    [SerializeField] private GameControllerP2 m_ControllerP2 = null;
    /// <summary>
    /// Offset that parks views out of sight. Each view waits here until the entrance animation
    /// moves it to its board position.
    /// </summary>
    private Vector3 OutOfScreenPosition = new Vector3(-10000, 0, 0);
    public List<TileView> TileViews
    {
        get { return m_AllTileViews; }
    }

    /// <summary>
    /// CreateCubicCordinateMap runs first so that the OnCleanTargets subscriptions below reach only
    /// the views kept after trimming.
    /// </summary>
    private void Start()
    {
        CreateCubicCordinateMap();

        foreach (var tileView in TileViews)
        {
            m_Controller.OnCleanTargets += tileView.Clear;
        }

        m_AnimationMoveToScore = new AnimMoveFromBoardScore(m_Slider, m_SliderRectTransform, m_Canvas, m_Camera);
    }

    /// <summary>
    /// Clears the client record, restarts the entrance animation, then applies each tile of the
    /// state's board to the view at the same position. Tiles not yet on the board are animated out
    /// after the start delay. Tiles on the board are recorded and coloured by owner.
    /// </summary>
    public void OnInitialize(GameState state)
    {
        m_BoardState.Clear();
        boardStartAnimation.StartAnimationBoard(TileViews);
        for (int i = 0; i < state.BoardState.Board.Count; i++)
        {
            RuntimeTile currentRuntile = state.BoardState.Board[i];
            TileView currentView = TileViews.Find(tileView => tileView.BoardPosition.IsEqual(currentRuntile.BoardPosition));
            // Undoes visual leftovers from a previous game: power text position, grey text and
            // purple particles.
            currentView.ResetPowerTextPosition();
            currentView.m_AnimationPooler = m_AnimationPooler;
            currentView.RuntimeTile = currentRuntile.GetCopy();
            currentView.SetColorText(Color.grey);
            currentView.SetPurpleParticleSystem(false);
            if (!currentView.RuntimeTile.IsOnTheBoard)
            {
                boardStartAnimation.PreFirstTurnOutOfScreenAnimation(currentView);
                continue;
            }
            else
            {
                if (!m_BoardState.Contains(currentView.RuntimeTile))
                    m_BoardState.Add(currentView.RuntimeTile);
                currentView.AnimateIdle();
                // Colour is decided twice, first against the current player's board and then
                // against the opponent's, reusing the same two colour actions. A tile owned by
                // neither keeps the grey text set above. Ownership by a player whose name contains
                // "AI" gives player-two colours, otherwise player-one colours.
                Func<bool> isCurrentPlayer = () => { return state.CurrentPlayer.PlayerBoard.Exists(x => x.BoardPosition.IsEqual(currentView.RuntimeTile.BoardPosition)); };
                Func<bool> isPlayerTwo = () => { return state.CurrentPlayer.RuntimePlayer.Name.Contains("AI"); };
                Action colorTwo = () => { currentView.ColorBackground = m_ColorPallete.ColorPlayerTwo; currentView.SetColorText(m_ColorPallete.ColorPlayerTwoText); };
                Action colorOne = () => { currentView.ColorBackground = m_ColorPallete.ColorPlayerOne; currentView.SetColorText(m_ColorPallete.ColorPlayerOneText); };
                CheckPlayerBackgroundTileColor(isCurrentPlayer, isPlayerTwo, colorTwo, colorOne);

                isCurrentPlayer = () => { return state.CurrentOpponent.PlayerBoard.Exists(x => x.BoardPosition.IsEqual(currentView.RuntimeTile.BoardPosition)); };
                isPlayerTwo = () => { return state.CurrentOpponent.RuntimePlayer.Name.Contains("AI"); };
                CheckPlayerBackgroundTileColor(isCurrentPlayer, isPlayerTwo, colorTwo, colorOne);
            }
        }
    }

    /// <summary>
    /// Greys the text of every empty view, then handles each position enabled this turn. When
    /// TurnCount is 1 or less the tiles are only recorded. Later turns schedule one staggered
    /// delayed call per tile.
    /// </summary>
    public void OnBeganTurn(GameState state, bool isActivePlayer)
    {
        TileViews.ForEach(tileView =>
        {
            if (tileView.RuntimeTile.IsEmpty)
                tileView.SetColorText(Color.grey);
        });

        for (int i = 0; i < state.EnabledToPickThisTurn.Count; i++)
        {
            // posEnabledThisTurn, tile and tileView are declared inside the loop body, so each
            // delayed closure keeps its own values rather than the last iteration's.
            Vector2 posEnabledThisTurn = state.EnabledToPickThisTurn[i];
            RuntimeTile tile = state.BoardState.Board.Find(x => x.BoardPosition.IsEqual(posEnabledThisTurn)).GetCopy();
            TileView tileView = TileViews.Find(x => x.BoardPosition.IsEqual(posEnabledThisTurn));
            if (state.TurnCount > 1)
            {
                LeanTween.delayedCall(TimeUntilBounceTileWhenEntersOnBoard * i, () =>
                {
                    // This check runs when the delayed call fires, not when it is scheduled. A
                    // tile already shown bounces and takes its new data, text colour and click
                    // sound only when the bounce ends. A new tile jumps straight to its position
                    // and is recorded, so a later turn will bounce it.
                    if (m_BoardState.Exists(x => x.BoardPosition.IsEqual(posEnabledThisTurn)))
                    {
                        Action onEnded = () =>
                        {
                            tileView.RuntimeTile = tile;
                            tileView.SetColorText(m_ColorPallete.ColorTextLastArriveOnTheBoard);
                            tileView.UpdateTextPowerView(tileView.RuntimeTile.Power);
                            m_SoundHandler.PlayClick();
                        };
                        tileView.BounceUpPosition(onEnded);
                    }
                    else
                    {
                        tileView.RuntimeTile = tile;
                        tileView.SetColorText(m_ColorPallete.ColorTextLastArriveOnTheBoard);
                        tileView.GoToOwnBoardPosition();
                        tileView.UpdateTextPowerView(tile.Power);
                        m_BoardState.Add(tile);
                    }
                });
            }
            else
            {
                m_BoardState.Add(tile);
            }
        }
    }

    /// <summary>
    /// State is read when the delay ends, so the player board scored is whatever CurrentPlayer
    /// holds at that moment.
    /// </summary>
    public void OnEndTurn(GameState state, bool isActivePlayer)
    {
        Action OnCompleteScoreTiles = () =>
        {
            ComputeTilesScores(state.CurrentPlayer.PlayerBoard);
        };
        LeanTween.delayedCall(DelayForOnEndedTurn, OnCompleteScoreTiles);
    }

    /// <summary>
    /// Resets each view and parks it at its board position shifted by the off-screen offset, so x
    /// moves by -10000.
    /// </summary>
    public void OnFinishGame()
    {
        for (int i = 0; i < TileViews.Count; i++)
        {
            TileView currentView = TileViews[i];
            currentView.ResetToDefault();
            currentView.transform.localPosition = currentView.BoardPosition.Position + OutOfScreenPosition;

        }
    }

    /// <summary>
    /// Runs attribuctionFirstIf when both conditions hold, attibuctionSecondIf when only mainif
    /// holds, and nothing when mainif is false. nestedif is evaluated only after mainif returns
    /// true.
    /// </summary>
    void CheckPlayerBackgroundTileColor(Func<bool> mainif, Func<bool> nestedif, Action attribuctionFirstIf, Action attibuctionSecondIf)
    {
        if (mainif())
        {
            if (nestedif())
                attribuctionFirstIf();
            else
                attibuctionSecondIf();
        }
    }

    /// <summary>
    /// Instantiates one view per column and row pair, so 7 by 7 gives 49 views. Each view is named
    /// by its indices and gets the sound handler, controllers and description window. Views outside
    /// LayerQuantity rings of the centre are then destroyed, m_AllTileViews is replaced by the kept
    /// list, and the entrance animation starts.
    /// </summary>
    void CreateCubicCordinateMap()
    {
        for (int x = 0; x < m_GameConfiguration.BoardModel.NumColumns; x++)
        {
            for (int y = 0; y < m_GameConfiguration.BoardModel.NumRows; y++)
            {
                CubicCoordinates cubicCoordinates = new CubicCoordinates(x, y);
                GameObject gameObject = Instantiate(m_PrefabTileView, this.transform);
                gameObject.transform.localPosition = cubicCoordinates.Position;
                gameObject.name = "TileView_" + x + "_" + y;
                TileView tileView = gameObject.GetComponent<TileView>();
                tileView.BoardPosition = cubicCoordinates;
                tileView.m_SoundHandler = m_SoundHandler;
                // Overrides the position set just above, so every view starts off-screen until
                // StartAnimationBoard places it.
                tileView.transform.localPosition = OutOfScreenPosition;
                TileViewButton tileViewButton = tileView.GetComponentInChildren<TileViewButton>();
                tileViewButton.m_GameController = m_Controller;
                tileViewButton.m_GameControllerP2 = m_ControllerP2;
                tileViewButton.m_DescriptionWindow = m_DescriptionWindow;
                TileViews.Add(tileView);
            }
        }

        List<TileView> views = BoardTileManipulation.GetRuntimeTileRange((int)m_GameConfiguration.BoardModel.CenterTilePosition.x, (int)m_GameConfiguration.BoardModel.CenterTilePosition.y, m_GameConfiguration.BoardModel.LayerQuantity, true, TileViews);
        // TileViews still returns the full untrimmed list here. The reassignment below must follow
        // this loop, or the discarded views would never be destroyed.
        for (int i = 0; i < TileViews.Count; i++)
        {
            TileView currentView = TileViews[i];
            if (!views.Contains(currentView))
            {
                Destroy(currentView.gameObject);
            }
        }
        m_AllTileViews = views;
        boardStartAnimation.StartAnimationBoard(views);
    }

    /// <summary>
    /// For each given tile, its view sends the power text toward the score bar when power is
    /// non-zero and advances its countdown. The score sound plays once, and only if at least one
    /// text moved.
    /// </summary>
    public void ComputeTilesScores(List<RuntimeTile> runtimeTiles)
    {
        // Read once, so every text moved in this call flies to the same point.
        Vector3 scoreCurrentPosition = m_AnimationMoveToScore.GetScoreCurrentPosition();
        bool hasMovedText = false;

        for (int i = 0; i < runtimeTiles.Count; i++)
        {
            RuntimeTile tile = runtimeTiles[i];
            TileView tileView = TileViews.Find(x => x.BoardPosition.IsEqual(tile.BoardPosition));
            if (tile.Power != 0)
            {
                hasMovedText = true;
                tileView.MoveTextToScoreBar(scoreCurrentPosition);
            }
            tileView.UpdateCountDown();
            // Empty tiles get a destroy effect after 1.2 s.
            if (tile.IsEmpty)
            {
                LeanTween.delayedCall(1.2f, tileView.OnDestroyEffect);
            }
        }
        if (hasMovedText)
        {
            m_SoundHandler.PlayScorePoints();
        }
    }

    /// <summary>
    /// Returns null when no kept view has that position, for example a cell trimmed away at Start.
    /// </summary>
    public TileView GetTileView(CubicCoordinates boardPosition)
    {
        return TileViews.Find(tile => boardPosition.IsEqual(tile.BoardPosition));
    }

    /// <summary>
    /// Marks each affected view as a target. The views were subscribed to the controller's
    /// OnCleanTargets in Start to clear it.
    /// </summary>
    public void OnShowTargetsClassEffect(List<CubicCoordinates> boardAffectedPositions)
    {
        foreach (var position in boardAffectedPositions)
        {
            GetTileView(position).SetTarget(true);
        }
    }
}
