/*
 * Drives a tug-of-war score slider between two players. Start sets its range to twice the win
 * margin and centres it, so each end sits one full margin from even. Played tiles move it down for
 * the active player and up for the opponent. Each ended turn, after a delay, applies the current
 * player's board power the same way. Every change fires OnScoreChange, which recolours the handle
 * and feeds other listeners.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Controls all the scores see possibilities in need.
/// </summary>
[ExecuteInEditMode] //Only for the slider
public class ScoreController : MonoBehaviour
{
    [SerializeField]
    private RectTransform m_Canvas;
    [SerializeField]
    private Camera m_Camera;
    [SerializeField]
    private PaletteOfColors m_ColorPallete;
    [SerializeField]
    private TextMeshPro m_PowerText;
    [SerializeField]
    private Animator m_AnimatorPowerText;
    [SerializeField]
    private Slider m_Slider;
    [SerializeField]
    private RectTransform m_SliderRectTransform;
    [SerializeField]
    private Image m_Handle;
    [SerializeField]
    private GameConfiguration m_GameConfiguration;
    [SerializeField]
    private float DelayForOnEndedTurn;
    public delegate void ScoreChanged(bool isActivePlayer);

    public ScoreChanged OnScoreChange;

    /// <summary>
    /// Represents the animations that moves things to the score bar.
    /// </summary>
    private AnimMoveFromBoardScore m_AnimationMoveToScore;
    private Vector3 OutOfScreenPosition = new Vector3(-10000, 0, 0);

    // Use this for initialization
    void Start()
    {
        // With a win margin of 10 the slider spans 0 to 20 and starts at 10.
        m_Slider.maxValue = m_GameConfiguration.TotalDifferenceToWin.Value * 2;
        // Subscribing here, before ResetScoreBar, guarantees the delegate is non-null when it is
        // invoked.
        OnScoreChange += UpdateColor;
        m_AnimationMoveToScore = new AnimMoveFromBoardScore(m_Slider, m_SliderRectTransform, m_Canvas, m_Camera);
        ResetScoreBar();
    }

    public void OnEndedTurn(GameState state, bool isActivePlayer)
    {
        System.Action func = () => { OnEndedTurnCurrentPlayer(isActivePlayer, state); };
        // The board tally is deferred by DelayForOnEndedTurn; the board is read when the delayed
        // call fires, not now.
        LeanTween.delayedCall(DelayForOnEndedTurn, func);
    }

    public void OnFinishGame()
    {
        ResetScoreBar();
    }

    public void OnPlayTileFromPosition(TileView playedView, bool isActivePlayer, int scoredValue)
    {
        // Active player's points pull the value down and the opponent's push it up: from 10, an
        // active score of 3 gives 7.
        if (isActivePlayer)
            m_Slider.value -= scoredValue;
        else
            m_Slider.value += scoredValue;
        OnScoreChange(isActivePlayer);
        MoveTextFromPlayedViewToScore(playedView, scoredValue);
    }

    /// <summary>
    /// Updates the scores at the endTurn.
    /// Can be updated at the onEndedTurn event.
    /// </summary>
    /// <param name="state"></param>
    private void OnEndedTurnCurrentPlayer(bool isActivePlayer, GameState state)
    {
        int scoreValue = 0;
        // Sums Power over every tile on the current player's board; an empty board adds 0 but
        // still fires OnScoreChange.
        state.CurrentPlayer.PlayerBoard.ForEach(x => scoreValue += x.Power);
        System.Action functionTrue = () => { m_Slider.value -= scoreValue; };
        System.Action functionFalse = () => { m_Slider.value += scoreValue; };
        System.Action functionThird = () => { OnScoreChange(isActivePlayer); };
        ComputeScoreForPlayer(isActivePlayer, functionTrue, functionFalse, functionThird);
    }

    private void ComputeScoreForPlayer(bool isActivePlayer, System.Action statementTrue, System.Action statementFalse, System.Action following)
    {
        if (isActivePlayer)
            statementTrue();
        else
            statementFalse();
        following();
    }

    private void ResetScoreBar()
    {
        m_Slider.value = m_Slider.maxValue / 2;
        OnScoreChange(false);
    }

    private void UpdateColor(bool isActivePlayer)
    {
        // At or below the margin, which is the centre, the handle takes player one's colour, above
        // it player two's; a tie at the centre shows player one.
        if (m_Slider.value <= m_GameConfiguration.TotalDifferenceToWin.Value)
            m_Handle.color = m_ColorPallete.ColorPlayerOne;
        else
            m_Handle.color = m_ColorPallete.ColorPlayerTwo;
    }

    /// <summary>
    /// Pass the power text from thePlayedView to the score Animation Controller.
    /// Disables the text from thePlayedView.
    /// </summary>
    /// <param name="tileView">Tile view.</param>
    public void MoveTextFromPlayedViewToScore(TileView tileView, int scoredValue)
    {
        Vector3 posEndAnimation = m_AnimationMoveToScore.GetScoreCurrentPosition();
        m_PowerText.text = scoredValue.ToString();
        m_AnimatorPowerText.Play("tile_view_text");
        tileView.PowerText = string.Empty;
        // The score text starts at the tile and eases to the slider's score point, then is parked
        // far off screen rather than disabled.
        m_PowerText.transform.position = tileView.transform.position;

        System.Action disableText = () => {
            m_PowerText.transform.localPosition = OutOfScreenPosition;
        };
        LeanTween.move(m_PowerText.gameObject, posEndAnimation, tileView.TimeToMoveTextToScorePosition).setEaseInBack().setOnComplete(disableText);
    }

    public void RemoveMoverListener()
    {
    }
}
