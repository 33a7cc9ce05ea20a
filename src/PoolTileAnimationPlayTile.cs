/*
 * Animates the pool after a tile is played. The chosen button tweens onto the board, and when the
 * next turn begins the remaining buttons slide into the freed slot. All buttons are then snapped
 * back to their resting positions, their models are shifted instead, and a new model drops into
 * the last slot from above. MoveSelectionButtonToSelectedPosition must run before
 * OnBeganTurnAnimation, because it sets CurrentPosition and the OnCompleteMove callbacks that the
 * second call chains through. The chain is: second shift, third shift, TeleportBackSelections,
 * then the stored EnableAnimation.
 */
using UnityEngine;
using System;

public class PoolTileAnimationPlayTile : PoolTileAnimationParams
{
    /// <summary>
    /// Set by OnBeganTurnAnimation and used as the completion of the final drop tween in
    /// TeleportBackSelections, which ends the whole chain.
    /// </summary>
    private Action EnableAnimation;
    public PoolTileAnimationPlayTile
        (PoolTileButton[] poolTileButtons,AudioGameSound soundHandler)
    {
        PoolTileButtons = poolTileButtons;
        m_SoundHandler = soundHandler;
    }

    public void MoveSelectionButtonToSelectedPosition(PoolTilePosition position, Vector3 worldTilePosition,TileModel newModel, Action PickTileOnCompleteAnimation)
    {
        // Stops tweens still running on this button, such as the looping selection pulse, so they
        // don't fight the new scale and move.
        LeanTween.cancel(PoolTileButtons[(int)position].gameObject);
        CurrentPosition = position;

        // These callbacks are only stored here; the shift chain they belong to starts later, when
        // OnBeganTurnAnimation is called.
        OnCompleteMoveThirdTile = () =>
        {
            TeleportBackSelections(CurrentPosition,newModel);
        };
        OnCompleteMoveSecondTile = ()=>
        {
            MoveThirdButtonToPosition(CurrentPosition, OnCompleteMoveThirdTile);
        };
        Action OnCompleteMoveFirstTile=()=>
        {
            // The caller's callback runs first, then the played button is parked at
            // PositionHighUpScreen until TeleportBackSelections resets it.
            PickTileOnCompleteAnimation();
            TeleportFirstToHighPositionOutsideOfScreen(
                PoolTileButtons[(int)position].transform,PositionHighUpScreen);
        };

        LeanTween.scale(PoolTileButtons[(int)position].gameObject, Vector3.one, TimeToMoveButtonOnPlayAnimation);
        
        LTDescr tweenMoveFirstTile=
        LeanTween.move(PoolTileButtons[(int)position].gameObject, worldTilePosition, TimeToMoveButtonOnPlayAnimation);
        tweenMoveFirstTile.setOnComplete(OnCompleteMoveFirstTile);
        DefineTweenMovementType(newModel, tweenMoveFirstTile);
    }

    private void DefineTweenMovementType(TileModel newModel,LTDescr tweenMoveFirstTile)
    {
        // Abomination tiles ease in circularly and Class tiles move linearly; Minion tiles and any
        // other type ease in with a back-off.
        if (newModel is AbominationTile)
        {
            tweenMoveFirstTile.setEaseInCirc();
        }
        else if (newModel is MinionTile)
        {
            tweenMoveFirstTile.setEaseInBack();
        }
        else if (newModel is ClassTile)
        {
            tweenMoveFirstTile.setEaseLinear();
        }
        else
            tweenMoveFirstTile.setEaseInBack();
    }

    private void TeleportFirstToHighPositionOutsideOfScreen(Transform button,Vector3 localPosition)
    {
        button.localPosition =localPosition;
    }

    public void OnBeganTurnAnimation(Action enableAnimation)
    {
        EnableAnimation = enableAnimation;
        // Starts the shift chain: this button move completes into OnCompleteMoveSecondTile, which
        // runs the third move, whose completion runs TeleportBackSelections.
        MoveSecondButtonToPosition(CurrentPosition,OnCompleteMoveSecondTile);
     }

    private void MoveSecondButtonToPosition(PoolTilePosition position, Action OnComplete)
    {
        // The first argument is the button that moves and the second is the slot it moves to. For
        // example, after playing FirstPosition, button 3 slides into slot 0's resting place.
        switch (position)
        {
            case PoolTilePosition.FirstPosition:
                ShiftButtonsPositions(3, 0, OnComplete);
                break;
            case PoolTilePosition.SecondPosition:
                ShiftButtonsPositions(3, 1, OnComplete);
                break;
            case PoolTilePosition.ThirdPosition:
                ShiftButtonsPositions(4, 2, OnComplete);
                break;
        }
    }

    private void MoveThirdButtonToPosition(PoolTilePosition position, Action OnComplete)
    {
        // The second step fills the slot just vacated: button 5 goes to slot 3 when the first or
        // second slot was played, or to slot 4 when the third was.
        switch (position)
        {
            case PoolTilePosition.FirstPosition:
                ShiftButtonsPositions(5, 3, OnComplete);
                break;
            case PoolTilePosition.SecondPosition:
                ShiftButtonsPositions(5, 3, OnComplete);
                break;
            case PoolTilePosition.ThirdPosition:
                ShiftButtonsPositions(5, 4, OnComplete);
                break;
        }
    }

    private void ShiftButtonsPositions(int i,int j, Action OnComplete)
    {
        m_SoundHandler.PlayShiftPool();
        // Only the move carries OnComplete, so the chain advances when the move ends; the X
        // squeeze beside it shrinks and then restores the width.
        LeanTween.moveLocal(PoolTileButtons[i].gameObject, CachedVectorsAnimationForDisabled[j], TimeToMoveOnShiftAnimation)
        .setEaseOutBack()
        .setOnComplete(OnComplete);


        LeanTween.scaleX(PoolTileButtons[i].gameObject, ShrinkScaleXInOnShiftAnimation, TimeToScaleXOnShiftAnimation)
            .setOnComplete(()=>
            {
                LeanTween.scaleX(PoolTileButtons[i].gameObject, ShrinkScaleXOutOnShiftAnimation, TimeToScaleXOnShiftAnimation);
            });
    }

    private void TeleportBackSelections(PoolTilePosition position,TileModel newModel)
    {

        // Stops before the last index, which is button 5 and is handled separately below. Each
        // earlier button returns to its resting position, with slots 0–2 at disabledSize and the
        // rest at full scale.
        for (int i = 0; i < PoolTileButtons.Length-1;i++)
        {
            PoolTileButtons[i].transform.localPosition = CachedVectorsAnimationForDisabled[i];
            PoolTileButtons[i].UpdateTextPower();

            if (i < 3)
                PoolTileButtons[i].transform.localScale = disabledSize;
            else
                PoolTileButtons[i].transform.localScale = Vector3.one;
        }
        // Button 5 starts offset above its slot by PositionHighUpScreen so that it can drop into
        // place.
        PoolTileButtons[5].m_Transform.localPosition = CachedVectorsAnimationForDisabled[5] + PositionHighUpScreen;
        Action UpdateModels=()=>
        {
            switch (position)
            {
                case PoolTilePosition.FirstPosition:
                    // These are the same index pairs that moved visually, but the models are
                    // copied from the higher slot to the lower one while the buttons themselves
                    // stay put.
                    ShiftButtonsModels(3, 0);
                    ShiftButtonsModels(5, 3);
                    break;
                case PoolTilePosition.SecondPosition:
                    ShiftButtonsModels(3,1);
                    ShiftButtonsModels(5,3);
                    break;
                case PoolTilePosition.ThirdPosition:
                    ShiftButtonsModels(4,2);
                    ShiftButtonsModels(5, 4);
                    break;
            }
            PoolTileButtons[5].TileModel=newModel;
        };
        // Models change before the drop starts, so every button already shows its new tile and
        // power text while button 5 falls.
        UpdateModels();//update texts first
        LeanTween.moveLocal(PoolTileButtons[5].gameObject, CachedVectorsAnimationForDisabled[5], TimeToMoveFifthTileFromHighPosition)//move last tile down
        .setOnComplete(EnableAnimation);
        
        // The squeeze lasts as long as the drop; the new-tile sound plays when it ends, then the
        // width is restored.
        LeanTween.scaleX(PoolTileButtons[5].gameObject, ShrinkScaleXInOnShiftAnimation, TimeToMoveFifthTileFromHighPosition)
            .setOnComplete(() =>
            {
                m_SoundHandler.PlayNewTilePool();
                LeanTween.scaleX(PoolTileButtons[5].gameObject, ShrinkScaleXOutOnShiftAnimation, TimeToScaleBackOnShrinkFifthTile);
            });
    }

    public void ShiftButtonsModels(int greater, int smaller)
    {
        // The target's TileModel setter returns its old animation object to the pooler and fetches
        // one for the copied model. The source keeps its model until it is overwritten; button 5
        // is overwritten by newModel.
        PoolTileButtons[smaller].TileModel = PoolTileButtons[greater].TileModel;
    }
}
