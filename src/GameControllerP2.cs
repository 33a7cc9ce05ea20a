/*
 * Runs automated play. Most view callbacks are overridden to do nothing, and on each turn where
 * this side is active an AINormal picks an action, which is replayed through the inherited input
 * methods after a delay. When a game finishes, a new one starts four seconds later, so matches
 * repeat without any input.
 */
using ca.HenrySoftware;
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class GameControllerP2 : GameController
{
   public AINormal aiNormal;
   public AIRandomWithActivatedPowerModule aiRandomWithPower;
   public Vector2 TimeToPlayAITurn;

   public static AIBehaviours CurrentBehaviour = AIBehaviours.Normal;

   /// <summary>
   /// The base Start is not called, so the screen controller is not initialized by this class.
   /// </summary>
   public override void Start()
   {
      aiNormal = new AINormal();
      aiRandomWithPower = new AIRandomWithActivatedPowerModule();
   }

   /// <summary>
   /// Acts only for the active player. In local two-player mode the AI plays only while AiToggle is
   /// on; in every other mode it always plays.
   /// </summary>
   public override void OnBeganTurn(GameState msg, bool isActivePlayer)
   {
      if(isActivePlayer)
      {
         if(!m_GameConfiguration.IsLocal2Players || AiToggle.isOn)
         AiTurn(msg);

      }      
   }

   private void AiTurn(GameState state)
   {
      var input = new AIActionInput();
      input.CurrentState = state;
      input.ButtonsTileModels = new TileModel[6];

      for (int i = 0; i < input.ButtonsTileModels.Length; i++)
      {
         var buttonModelId = state.PoolTileState.PoolTileModelIds[i];
         input.ButtonsTileModels[i] = m_AllModels.Find(x => x.Id == buttonModelId);
      }

      AIActionOutput output = aiNormal.TakeAnAction(input);
      
      // The first turn waits a fixed 1.5 s. Later turns wait a random time between
      // TimeToPlayAITurn.x and TimeToPlayAITurn.y, for example between 2 and 4 seconds.
      var delay = state.TurnCount > 1? UnityEngine.Random.Range(TimeToPlayAITurn.x, TimeToPlayAITurn.y): 1.5f;
      if (output.AIActionTakenType != AIActionTaken.ActivateTile)
      {
         LeanTween.delayedCall(delay, () =>
         {
            PlayTileAI(output);
         });
      }
      else
      {
         LeanTween.delayedCall(delay, () =>
         {
            ActiveTileAI(output);
         });
      }
   }

   private void PlayTileAI(AIActionOutput output)
   {
      // The action's enum value also serves as the index of the pool slot to select.
      m_PoolTileController.SelectTileFromPosition((int)output.AIActionTakenType);
      TryToPlayTileInPosition(output.BoardPosition);
   }

   private void ActiveTileAI(AIActionOutput output)
   {
      TryToActiveTileInPosition(output.BoardPosition);
   }

   public override void OnInitializeGame(GameState msg)
   {
   }

   public override void OnEndedTurn(GameState msg, bool isActivePlayer, bool isTimeout)
   {
   }

   public override void OnPlayedTileFromPosition(PoolTilePosition poolTilePosition, CubicCoordinates positionPlayed, int modelIdFromTheChoosenButton, int newModelIdGeneratedOnTopOfPool, List<CubicCoordinates> targetsPositions, bool isActivePlayer, int turncount)
   {

   }

   public override void OnActivatedPositionEffect(CubicCoordinates positionActivated, List<CubicCoordinates> boardAffectedPositions, bool isActivePlayer)
   {
   }

   public override void OnShowTargetsClassEffect(CubicCoordinates positionActivated, List<CubicCoordinates> boardAffectedPositions, bool isActivePlayer)
   {

   }

   public override void OnFinishGame(GameState gamestate, bool isWinner)
   {
      LeanTween.delayedCall(4, () =>
      {
         StartNewGame();
      });
   }

   public override void OnCountDown(GameState state, int seconds)
   {
   }

   public override void StopTurn()
   {
      m_Player.StopTurn();
   }

   public override void TryToPlayTileInPosition(CubicCoordinates boardPosition)
   {
      // A null position ends the turn instead of playing a tile. Unlike the base method, there is
      // no selection check and no click sound before the play.
      if(boardPosition == null )
      {
         StopTurn();
      }
      else
      {
         m_Player.TryToPlayTileInPosition((int)m_PoolTileController.CurrenSelection, boardPosition);
      }
   }

   public override void TryToActiveTileInPosition(CubicCoordinates boardPosition)
   {
      m_Player.TryToActiveTileInPosition(boardPosition);
   }
}
