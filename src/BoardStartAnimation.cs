/*
 * LeanTween sequences for tile views, with delays in seconds. The entrance places every view at
 * its board position one by one and bounces it. The pre-first-turn exit shrinks a view and parks
 * it off-screen.
 */
using System.Collections.Generic;
using UnityEngine;

public class BoardStartAnimation
{
    Vector3 OutOfScreenPosition = new Vector3(-10000, 0, 0);
    float DelayForStartAnimation = 0.8f;
    /// <summary>
    /// 25 ms between tiles, so tile i appears 0.8 + 0.025·i s after the call, and 40 tiles finish
    /// near 1.78 s.
    /// </summary>
    float DelayBetweenEachTileBounceAnimation = 25 * 0.001f;
    float DelayUntilStartTurn = 3f;

    public void StartAnimationBoard(List<TileView> gameBoard)
    {
        LeanTween.delayedCall(DelayForStartAnimation, () =>
        {
            for (int i = 0; i < gameBoard.Count; i++)
            {
                TileView view = gameBoard[i];
                LeanTween.delayedCall(DelayBetweenEachTileBounceAnimation * i, () =>
                {
                    // Also shows the position text and clears the power text.
                    view.transform.localPosition = view.BoardPosition.Position;
                    view.Boarder.parent = null;
                    view.BoardPositionText = view.BoardPosition.ToString();
                    view.BoardPowerText.text = string.Empty;
                    view.BounceScale();
                });
            }
        });
    }

    public void PreFirstTurnOutOfScreenAnimation(TileView currentView)
    {
        // Waits 3 s, shrinks the view to zero over 0.8 s, then parks it off-screen and restores
        // full scale for its return.
        LeanTween.scale(currentView.gameObject, Vector3.zero, DelayForStartAnimation).setEaseInBack().setDelay(DelayUntilStartTurn).setOnComplete(() =>
        {
            currentView.transform.localPosition = currentView.BoardPosition.Position + OutOfScreenPosition;
            currentView.transform.localScale = Vector3.one;
        });
    }
}
