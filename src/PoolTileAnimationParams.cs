using System;
using UnityEngine;

/// <summary>
/// Buttons, layouts, sizes and times shared by the pool tile animations.
/// </summary>
public class PoolTileAnimationParams
{
    protected PoolTileButton[] PoolTileButtons;
    protected AudioGameSound m_SoundHandler;
    protected PoolTilePosition CurrentPosition;

    protected Action OnCompleteMoveSecondTile;
    protected Action OnCompleteMoveThirdTile;

    /// <summary>
    /// Rest positions of the six slots: the three selectable ones in a row, the three queued ones
    /// below.
    /// </summary>
    protected Vector3[] CachedVectorsAnimationForDisabled =
    {
        new Vector3(-2.2f, 0f, 0f),
        new Vector3(0f, 0f, 0f),
        new Vector3(2.2f, 0f, 0f),
        new Vector3(-2.2f, -2.2f, 0f),
        new Vector3(0f, -2.2f, 0f),
        new Vector3(2.2f, -2.2f, 0f)
    };
    protected Vector3[] CachedVectorsAnimationForSelectionPositionOne;
    protected Vector3[] CachedVectorsAnimationForSelectionPositionTwo;
    protected Vector3[] CachedVectorsAnimationForSelectionPositionThree;

    protected int currentTweenLoop;

    protected Vector3 disabledSize = new Vector3(1.2f, 1.2f, 1f);
    protected Vector3 ButtonScaleBig = new Vector3(1.3f, 1.3f, 1f);
    protected float ShrinkScaleXInOnShiftAnimation = 0.8f;
    protected float ShrinkScaleXOutOnShiftAnimation = 1f;

    protected Vector3 PositionHighUpScreen = new Vector3(0f, 20f, 0f);
    protected Vector3 OutOfScreen = new Vector3(0f, -20f, 0f);

    protected float TimeToMoveButtonOnPlayAnimation = 0.3f;
    protected float TimeToMoveOnShiftAnimation = 0.15f;
    protected float TimeToScaleXOnShiftAnimation = 0.1f;
    protected float TimeToMoveFifthTileFromHighPosition = 0.2f;
    protected float TimeToScaleBackOnShrinkFifthTile = 0.1f;
    protected float TimeToSelectedButtonBeBig = 0.4f;
    protected float TimeToMoveButtonsOnSelectTiles = 0.2f;
}
