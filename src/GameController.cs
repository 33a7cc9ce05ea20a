/*
 * Connects game-state callbacks to the client views. It raises the turn and finish events,
 * animates played and activated tiles on the board, forwards board and pool input to the
 * PlayerOffline, and can let a built-in AI take the turn. A played tile first flies from the pool
 * to its board slot. Only after that does its model swap in, the score update and any
 * enters-the-board effect animate across the affected positions through the AnimateEffect
 * coroutine. Tile models are looked up by Id in m_AllModels, and the model with Id 0 is the base
 * every new runtime tile is built from.
 */
using ca.HenrySoftware;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
   [SerializeField]
   protected List<TileModel> m_AllModels = new List<TileModel>();

   [SerializeField]
   protected PoolTileClientController m_PoolTileController;

   [SerializeField]
   protected BoardClientController m_BoardController;

   [SerializeField]
   protected ScoreController m_ScoreController;

   [SerializeField]
   private Effects m_PixelEffects;

   [SerializeField]
   private ScreenNavigationController m_ScreenController;


   [SerializeField]
   protected PlayerOffline m_Player;

   [SerializeField]
   protected PaletteOfColors m_ColorPallete;

   [SerializeField]
   private float TimeToInterateMultipleAnimationEffect;

   [SerializeField]
   private GameScreen m_GameScreen;

   [SerializeField]
   private float TimeToTriggerEntersTheBoard;

   [SerializeField]
   protected GameConfiguration m_GameConfiguration;

   [SerializeField]
   private AudioGameSound m_SoundHandler;

   [SerializeField]
   private GameStateEvent m_OnInitializeGameEvent;

   [SerializeField]
   private GameStateBoolEvent m_OnBeganTurnEvent;

   [SerializeField]
   private GameStateBoolEvent m_OnEndTurnEvent;

   [SerializeField]
   private GameStateBoolEvent m_OnFinishGameEvent;


   [SerializeField]
   protected GameEventBool m_OnActionTaken;


   public Toggle AiToggle;


   public virtual void Start()
   {
      m_ScreenController.Init(m_GameScreen);
   }

   public virtual void OnInitializeGame(GameState msg)
   {
      m_OnInitializeGameEvent.Raise(msg);
   }

   /// <summary>
   /// The began-turn event is raised before the AI acts, so listeners see the turn start first; the
   /// AI's move itself runs after a delay.
   /// </summary>
   public virtual void OnBeganTurn(GameState msg, bool isActivePlayer)
   {
      m_OnBeganTurnEvent.Raise(msg, isActivePlayer);

      if(AiToggle.isOn)
      {
         TakeAiTurn(msg);
      }
   }

   public delegate void DelegateOnCountDown(GameState state, int second);
   public DelegateOnCountDown OnCountDownEvent;
   public virtual void OnCountDown(GameState state, int seconds)
   {
      if(OnCountDownEvent != null)
      {
         OnCountDownEvent(state, seconds);
      }
   }

   public virtual void OnEndedTurn(GameState msg, bool isActivePlayer, bool isTimeout)
   {
      // On a timeout the pool controller is told that its contents did not change; targets are
      // then cleared and the end-turn event is raised in either case.
      if (isTimeout)
      {
         m_PoolTileController.OnPoolNotChanged();
      }

      CleanTargets();
      m_OnEndTurnEvent.Raise(msg, isActivePlayer);
   }

   public delegate void DelegateCleanTargets();
   public DelegateCleanTargets OnCleanTargets;
   public void CleanTargets()
   {
      OnCleanTargets();
   }

   public delegate void DelegateOnUnPause(GameState state);
   public DelegateOnUnPause OnUnPauseEvent;
   public virtual void OnUnPause(GameState state)
   {
      if (OnUnPauseEvent != null)
      {
         OnUnPauseEvent(state);
      }
   }

   public virtual void OnPlayedTileFromPosition(PoolTilePosition poolTilePosition,
                                                CubicCoordinates positionPlayed,
                                                int modelIdFromTheChoosenButton,
                                                int newModelIdGeneratedOnTopOfPool,
                                                List<CubicCoordinates> affectedPositions, bool isActivePlayer, int turnCount)
   {
      m_OnActionTaken.Raise(isActivePlayer);

      TileView playedView = m_BoardController.GetTileView(positionPlayed);

      // Every new RuntimeTile is built from the Id 0 model before its real TileModel is assigned.
      var fogModel = m_AllModels.Find(x => x.Id == 0);

      // Runs only once the pool controller has finished moving the tile to the board position.
      Action callback = () =>
      {
         // Read before the view receives its new tile, so the score uses the power the slot held
         // at that moment, not the new tile's power.
         int scoredValue = playedView.RuntimeTile.Power;

         TileModel tileModel = m_AllModels.Find(x => x.Id == modelIdFromTheChoosenButton);
         if (OnPlayTile != null)
            OnPlayTile(tileModel);

         RuntimeTile newTile = new RuntimeTile(fogModel);

         var effect = tileModel.Effect;

         newTile.TileModel = tileModel;
         playedView.OnPlayTileFromPosition(newTile, isActivePlayer);

         Action onUpdateText = () =>
         {
            m_ScoreController.OnPlayTileFromPosition(playedView, isActivePlayer, scoredValue);


            // The power text changes only after TimeToMoveTextToScorePosition, so the old value
            // can travel to the score before the new one is shown.
            var callback = new Action(() =>
            {
               playedView.UpdateTextPowerView(newTile.Power);
            });
            LeanTween.delayedCall(playedView.TimeToMoveTextToScorePosition, callback);


            // Enters-the-board effects animate over the affected positions. Every other tile only
            // plays its spawn animation, and only if it has one.
            if(effect.Trigger == EffectTriggerType.OnEntersTheBoard)
            {
               StartCoroutine(AnimateEffect(affectedPositions, isActivePlayer, effect, playedView));
            }
            else
            {
               if(tileModel.SpawnModelAnimation != null)
                  m_PixelEffects.Trigger(tileModel.SpawnModelAnimation, playedView.transform.position);
            }

            // Class tiles also play their own sound and switch on the purple particles, which
            // OnActivatedPositionEffect switches off again when the tile is activated.
            if(tileModel is ClassTile)
            {
               m_SoundHandler.Play(tileModel.SoundOnPlay);
               playedView.SetPurpleParticleSystem(true);
            }

            m_SoundHandler.PlayScorePoints();
         };


         // Only turns 0 and 1 wait TimeToTriggerEntersTheBoard; from turn 2 on, for example
         // turnCount 3, the delay is 0 and the score updates as soon as the tile lands.
         float delay = TimeToTriggerEntersTheBoard;
         if(turnCount > 1)
         {
            delay = 0;
         }

         LeanTween.delayedCall(delay, onUpdateText);
      };

      m_PoolTileController.PlayTileFromPositionToWorldPosition(poolTilePosition,
                                                               playedView.transform.position,
                                                               newModelIdGeneratedOnTopOfPool,
                                                               callback);
   }





   public virtual void OnActivatedPositionEffect(CubicCoordinates positionActivated, List<CubicCoordinates> boardAffectedPositions, bool isActivePlayer)
   {
      m_OnActionTaken.Raise(isActivePlayer);

      TileView activatedTileView = m_BoardController.GetTileView(positionActivated);

      // The tile is flagged as activated before its animation and effect run.
      activatedTileView.RuntimeTile.IsActivated = true;

      TileModel activatedModel = activatedTileView.RuntimeTile.TileModel;

      var effect = activatedModel.Effect;

      var animation = activatedModel.SpawnModelAnimation;
      m_PixelEffects.Trigger(animation, activatedTileView.transform.position);

      m_PoolTileController.OnPoolNotChanged();

      if(activatedModel is ClassTile)
      {
         activatedTileView.SetPurpleParticleSystem(false);
      }

      StartCoroutine(AnimateEffect(boardAffectedPositions, isActivePlayer, effect, activatedTileView));
   }

   public virtual void OnShowTargetsClassEffect(CubicCoordinates positionActivated, List<CubicCoordinates> boardAffectedPositions, bool isActivePlayer)
   {
      m_BoardController.OnShowTargetsClassEffect(boardAffectedPositions);
   }

   /// <summary>
   /// Plays the effect sound once when there is at least one target, then resolves the targets one
   /// by one. After each target, including the last, it waits
   /// TimeToInterateMultipleAnimationEffect, so 3 targets at 0.2 s take about 0.6 s. An empty list
   /// plays no sound and ends at once.
   /// </summary>
   private IEnumerator AnimateEffect(List<CubicCoordinates> boardAffectedPositions, bool isActivePlayer, EffectModel effect, TileView activatedTileView)
   {
      if (boardAffectedPositions.Count > 0)
      {
         m_SoundHandler.Play(effect.SoundEffect);
      }

      for (int i = 0; i < boardAffectedPositions.Count; i++)
      {
         TileView tileViewToAnimateAndApplyEffect = m_BoardController.GetTileView(boardAffectedPositions[i]);

         // A steal effect marks the target as stolen for the acting side before Resolve applies
         // the effect to it.
         if (effect is StealTileEffect)
         {
            tileViewToAnimateAndApplyEffect.OnStolen(isActivePlayer);
         }

         effect.Resolve(tileViewToAnimateAndApplyEffect);

         var animation = effect.ModelEffectAnimation;
         m_PixelEffects.Trigger(animation, tileViewToAnimateAndApplyEffect.transform.position);


         yield return new WaitForSeconds(TimeToInterateMultipleAnimationEffect);
      }
   }

   public virtual void OnFinishGame(GameState gamestate, bool isWinner)
   {
      m_OnFinishGameEvent.Raise(gamestate, isWinner);

      GC.Collect();
   }

   public virtual void StartNewGame()
   {
      m_Player.OnStartLocalPlayer();
   }

   public virtual void StopTurn()
   {
      m_Player.StopTurn();
   }

   public virtual void TryToPlayTileInPosition(CubicCoordinates boardPosition)
   {
      // A selection below 0 means no pool button is chosen; the tap is then ignored and no click
      // sound plays.
      var idFromCurrentSelectedButton = (int)m_PoolTileController.CurrenSelection;
      if (idFromCurrentSelectedButton > -1)
      {
         m_SoundHandler.PlayClick();
         m_Player.TryToPlayTileInPosition(idFromCurrentSelectedButton, boardPosition);
      }
   }



   public virtual void TryToActiveTileInPosition(CubicCoordinates boardPosition)
   {
      m_Player.TryToActiveTileInPosition(boardPosition);
   }

   public virtual void TryToShowTargetsForPosition(CubicCoordinates boardPosition)
   {
      m_Player.TryToShowTargetsForPosition(boardPosition);
   }


   public delegate void DelegateOnPlayTile(TileModel tile);
   public DelegateOnPlayTile OnPlayTile;


   /// <summary>
   /// Builds the AI's input from the six pool slots, looking up each slot's id in m_AllModels; an
   /// id with no match leaves that slot null.
   /// </summary>
   protected void TakeAiTurn(GameState state)
   {
      AINormal ai = new AINormal();
      var input = new AIActionInput();
      input.CurrentState = state;
      input.ButtonsTileModels = new TileModel[6];

      for (int i = 0; i < input.ButtonsTileModels.Length; i++)
      {
         var buttonModelId = state.PoolTileState.PoolTileModelIds[i];
         input.ButtonsTileModels[i] = m_AllModels.Find(x => x.Id == buttonModelId);
      }

      AIActionOutput output = ai.TakeAnAction(input);

      // Any action other than ActivateTile is used as a pool slot index, which is selected and
      // then played at BoardPosition. Both paths wait one second.
      if(output.AIActionTakenType != AIActionTaken.ActivateTile)
      {
         LeanTween.delayedCall(1f, () =>
         {
            m_PoolTileController.SelectTileFromPosition((int)output.AIActionTakenType);
            TryToPlayTileInPosition(output.BoardPosition);
         });
      }
      else
      {
         LeanTween.delayedCall(1f, () =>
         {
            TryToActiveTileInPosition(output.BoardPosition);
         });
      }
   }
}
