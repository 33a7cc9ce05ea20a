/*
 * Controls how the pool buttons look during selection. It can hide them off-screen, pulse and
 * bring forward the selected button among the first three slots, and switch all buttons between
 * enabled and disabled looks using alpha and scale. The ping-pong pulse started for a selection is
 * recorded by id in currentTweenLoop, so the next selection can cancel it first.
 */
using UnityEngine;

public class PoolTileAnimationSelection : PoolTileAnimationParams
{
    public PoolTileAnimationSelection(PoolTileButton[] poolTileButtons)
    {
        PoolTileButtons = poolTileButtons;

        // All three selection layouts hold a reference to the same array as the disabled layout,
        // so selecting moves every button to its resting position.
        CachedVectorsAnimationForSelectionPositionOne = CachedVectorsAnimationForDisabled;
        CachedVectorsAnimationForSelectionPositionTwo = CachedVectorsAnimationForDisabled;
        CachedVectorsAnimationForSelectionPositionThree = CachedVectorsAnimationForDisabled;
    }

    public void MoveButtonsOutOfScreen()
    {
        for(int i=0;i<PoolTileButtons.Length;i++)
        {
            PoolTileButtons[i].transform.localPosition = OutOfScreen;
        }
    }

    public void AnimateButtonInPosition(PoolTilePosition position)
    {
        LeanTween.cancel(currentTweenLoop);

        // The other two slots among 0–2 are filled in: ThirdPosition gives 2, with 1 and 0 as the
        // others. A value outside the three cases leaves both at 0.
        int firstPosition = (int)position ;
        int secondPosition=0;
        int thirdPosition=0;
        switch (position)
        {
            case PoolTilePosition.FirstPosition:
                secondPosition = 1 ;
                thirdPosition = 2;
                break;
            case PoolTilePosition.SecondPosition:
                secondPosition = 0 ;
                thirdPosition = 2;
                break;
            case PoolTilePosition.ThirdPosition:
                secondPosition = 1;
                thirdPosition = 0;
                break;
            default:
                break;
        }
        // Cancels tweens on the first Length-3 buttons; with six buttons that is slots 0–2. This
        // also stops the untracked pulses started by EnableAnimation.
        for(int i = 0; i < PoolTileButtons.Length-3; i++)
        {
            LeanTween.cancel(PoolTileButtons[i].gameObject);
        }


        // All three selectable buttons return to the same base size, so only the new selection
        // pulses.
        PoolTileButtons[firstPosition].transform.localScale = disabledSize;
        PoolTileButtons[secondPosition].transform.localScale = disabledSize;
        PoolTileButtons[thirdPosition].transform.localScale = disabledSize;
        
        DoSelectionAnimationForButton(firstPosition);
    }

    private void DoSelectionAnimationForButton(int indexButton)
    {
        DoLoopSelectedButtonAnimation(PoolTileButtons[indexButton].gameObject);
        MakeTheSelectedButtonRenderFirst(indexButton);
        // Index 0 and index 1 each have their own layout; any other index uses the third one.
        if (indexButton == 0)
        {
            for(int i = 0; i < PoolTileButtons.Length; i++)
                LeanTween.moveLocal(PoolTileButtons[i].gameObject, CachedVectorsAnimationForSelectionPositionOne[i], TimeToMoveButtonsOnSelectTiles).setEaseOutBack();
        }
        else if (indexButton == 1)
        {
            for (int i = 0; i < PoolTileButtons.Length; i++)
                LeanTween.moveLocal(PoolTileButtons[i].gameObject, CachedVectorsAnimationForSelectionPositionTwo[i], TimeToMoveButtonsOnSelectTiles).setEaseOutBack();
        }
        else
        {
            for (int i = 0; i < PoolTileButtons.Length; i++)
                LeanTween.moveLocal(PoolTileButtons[i].gameObject, CachedVectorsAnimationForSelectionPositionThree[i], TimeToMoveButtonsOnSelectTiles).setEaseOutBack();
        }
    }

    private void MakeTheSelectedButtonRenderFirst(int indexButton)
    {
        // Every button is reset to its normal layers before the selected one is pushed forward, so
        // only one button is ever drawn in front.
        for(int i = 0; i < PoolTileButtons.Length; i++)
        {
            PoolTileButtons[i].AnimationResetPosition();
        }
        PoolTileButtons[indexButton].AnimationRenderFrontLayer();
    }

    private void DoLoopSelectedButtonAnimation(GameObject button)
    {
        // The uniqueId is stored so that AnimateButtonInPosition can cancel this loop without
        // touching other tweens on the same button.
        currentTweenLoop = LeanTween.scale(button.gameObject, ButtonScaleBig, TimeToSelectedButtonBeBig)
            .setEaseLinear()
            .setLoopPingPong()
            .uniqueId;
    }

    /// <summary>
    /// Fades every button to alpha 0.6 over 0.1 seconds. When withMove is true, buttons also tween
    /// back to their resting layout; each tween calls ReleaseBoarder on completion, and each call
    /// loops over all buttons.
    /// </summary>
    public void DisableAnimation(bool withMove)
    {
        float disabledAlpha = 0.6f;
        float fadeOutTime = 0.1f;
        for (int i = 0; i < PoolTileButtons.Length; i++)
        {
            LeanTween.cancel(PoolTileButtons[i].gameObject); 
            // The big border is only turned off when one is assigned; EnableAnimation below does
            // not check for it.
            if (PoolTileButtons[i].m_BigBoarder)
            {
                PoolTileButtons[i].m_BigBoarder.enabled = false;
            }
            if (i < 3)
                PoolTileButtons[i].transform.localScale = disabledSize;
            else
                PoolTileButtons[i].transform.localScale = Vector3.one;
            LeanTween.alpha(PoolTileButtons[i].gameObject, disabledAlpha, fadeOutTime);
            if (withMove)
            {
                LeanTween.moveLocal(PoolTileButtons[i].gameObject, CachedVectorsAnimationForDisabled[i],TimeToMoveButtonsOnSelectTiles)
                    .setEaseOutBack().setOnComplete(ReleaseBoarder);
            }
        }
    }

    private void ReleaseBoarder()
    {
        foreach (PoolTileButton button in PoolTileButtons)
        {
            button.ReleaseBoarder();
        }
    }
    /// <summary>
    /// The first three buttons reset, pulse and become fully opaque, while the rest drop to 0.6
    /// alpha. A fade time of 0 makes both changes take effect immediately.
    /// </summary>
    public void EnableAnimation()
    {
        float enabledAlpha = 1.0f;
        float disableAlpha = 0.6f;
        float fadeInTime =0.0f;
        for (int i = 0; i < PoolTileButtons.Length; i++)
        {
            if (i < 3)
            {
                LeanTween.cancel(PoolTileButtons[i].gameObject);
                PoolTileButtons[i].m_BigBoarder.enabled = false;
                PoolTileButtons[i].transform.localScale = disabledSize;
                LeanTween.scale(PoolTileButtons[i].gameObject, ButtonScaleBig, TimeToSelectedButtonBeBig).setEaseLinear().setLoopPingPong();
                LeanTween.alpha(PoolTileButtons[i].gameObject, enabledAlpha, fadeInTime);
            }
            else
            {
                LeanTween.alpha(PoolTileButtons[i].gameObject, disableAlpha, fadeInTime);
            }
        }
    }
}
