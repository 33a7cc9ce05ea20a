/*
 * Runs an offline two-player match. Each PlayerOffline registers here, becomes a PlayerState in
 * m_GameState, and receives every game event with isActivePlayer true for the current player and
 * false for the opponent. After two registrations, BeginGame (or LoadGame for a restored state)
 * initializes both clients and starts TurnAsyncRoutine, which begins a turn and may count it down.
 * A play or activation uses up the turn's single action and schedules OnStoppedTurn. EndTurn then
 * expires tiles, scores, checks the win threshold and, after a delay, swaps players and restarts
 * the routine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

[Serializable]
public class ServerOffline : MonoBehaviour
{
    [SerializeField]
    private FloatVariable AbominationCurrentValue;

    [SerializeField]
    private GameConfiguration m_GameConfiguration;

    /// <summary>
    /// Compared for equality with m_MatchCount in FinishGame; reaching it reloads the scene instead
    /// of resetting.
    /// </summary>
    [SerializeField]
    private int                                         m_MaxMachesUntilReload;

    /// <summary>
    /// Incremented once per started match, either in LoadGame or when the second player registers
    /// in StartCleanGame.
    /// </summary>
    [SerializeField]
    private int                                         m_MatchCount;

    /// <summary>
    /// Maps each PlayerState in m_GameState to the component that receives its events. Lookups use
    /// m_GameState.CurrentPlayer and CurrentOpponent, so both must be keys.
    /// </summary>
    [SerializeField]
    private Dictionary<PlayerState, PlayerOffline>      m_PlayerConnections = new Dictionary<PlayerState, PlayerOffline>();

    [SerializeField]
    private FloatVariable                               DelayPoolTileShiftAnim;

    [SerializeField]
    private float                                       TimeToStartNextTurn;

    [SerializeField]
    private float                                       TimeAfterPlayerTakeAnAction;

    [SerializeField]
    private float                                       TimeUntilTheStartFirstTurn;

    [SerializeField]
    private FloatVariable                               TurnDuration;

    /// <summary>
    /// Index 0 or 1 into m_GameState.PlayerStates for the player whose turn it is; it is copied
    /// into m_GameState.CurrentPlayerIndex at each BeginTurn.
    /// </summary>
    [SerializeField]
    private int                                         m_CurrentPlayerIndex;

    [SerializeField]
    public GameState                                    m_GameState         = new GameState();

    /// <summary>
    /// A restored state, used only when its IsValid and m_GameConfiguration.PlayerWonAMatch are
    /// both true.
    /// </summary>
    [SerializeField]
    private GameState                                   m_LoadedState;

    [SerializeField]
    private PoolTileServerController                    m_PoolTileServer;

    [SerializeField]
    private BoardServerController                       m_BoardServer;

    [SerializeField]
    private Leaderboard                                 m_BuffTile;

    [SerializeField]
    private Leaderboard                                 m_BiggestScore;

    [SerializeField]
    private Leaderboard                                 m_BiggestTurnScore;

    [SerializeField]
    private Leaderboard[]                               m_ResetableLeaderboards;

    /// <summary>
    /// While true, TurnAsyncRoutine skips its countdown ticks; skipped ticks are not made up later.
    /// </summary>
    private bool                                        Paused      = false;

    /// <summary>
    /// Set by EndTurn and cleared by BeginTurn; while it is set, plays, activations and stop
    /// requests are ignored.
    /// </summary>
    private bool                                        m_TurnEnded = false;

    /// <summary>
    /// The running TurnAsyncRoutine, kept so CancelTimer can stop its countdown.
    /// </summary>
    private Coroutine                                   m_TurnCoroutine;

    public void Start()
    {
        // The controllers are created here, so any registration that reaches BeginGame or LoadGame
        // relies on Start having already run.
        m_BoardServer = new BoardServerController(m_GameConfiguration.BoardModel, m_BuffTile);
        m_PoolTileServer = new PoolTileServerController();
    }

    public void OnRegisteredPlayerInGame(PlayerOffline playerOffline)
    {
        // A component that is already a value in the map is ignored, so registering twice adds no
        // second PlayerState.
        if(!m_PlayerConnections.ContainsValue(playerOffline))
        {
            //State exists and the player won the last match
           if(m_LoadedState != null && m_LoadedState.IsValid && m_GameConfiguration.PlayerWonAMatch)
           {
            // The saved side is chosen by matching the GameObject name to the saved current
            // player's name; any other name becomes the opponent.
            if(playerOffline.name == m_LoadedState.CurrentPlayer.RuntimePlayer.Name)
            {
                m_PlayerConnections.Add(m_LoadedState.CurrentPlayer, playerOffline);
            }
            else
            {
                m_PlayerConnections.Add(m_LoadedState.CurrentOpponent, playerOffline);
            }

            // Both players' saved tiles are appended to the shared board before the state is
            // adopted, so m_BoardServer receives them in LoadGame.
            if(m_PlayerConnections.Count == 2)
            {
                //Store the loaded state and load it in the clients
                foreach(RuntimeTile runtimeTile in m_LoadedState.CurrentPlayer.PlayerBoard)
                {
                    m_LoadedState.BoardState.Board.Add(runtimeTile);
                }

                foreach(RuntimeTile runtimeTile in m_LoadedState.CurrentOpponent.PlayerBoard)
                {
                    m_LoadedState.BoardState.Board.Add(runtimeTile);
                }

                m_GameState = m_LoadedState;
               

                LoadGame();
            }
           }
           else
           {
               StartCleanGame(playerOffline);
           }
        }
    }

    private void LoadGame()
    {
        // Restores the turn index, pool and board into the controllers before InitializeGame reads
        // them back and sends them to both clients.
        m_MatchCount++;

        m_CurrentPlayerIndex = m_GameState.CurrentPlayerIndex;
        m_PoolTileServer.PoolTileState = m_GameState.PoolTileState; 
        m_BoardServer.BoardState = m_GameState.BoardState;

        InitializeGame();  

        // As in BeginGame, the first turn starts after TimeUntilTheStartFirstTurn seconds.
        LeanTween.delayedCall(TimeUntilTheStartFirstTurn, () => 
        {
            m_TurnCoroutine = StartCoroutine(TurnAsyncRoutine());
        });
    }   

    public void StartCleanGame(PlayerOffline playerOffline)
    {
        m_GameState.AiBehaviour = AIBehaviours.NormalWithThird;
        AbominationCurrentValue.Value = 4.0f;

        PlayerState playerState = new PlayerState();
        // The PlayerState is named after the GameObject; OnRegisteredPlayerInGame later matches
        // saved names against this.
        playerState.RuntimePlayer.Name = playerOffline.name;

        m_GameState.PlayerStates.Add(playerState);

        // Holds the start time until FinishGame turns it into a duration. The second registration
        // overwrites the first one's value, so the match is timed from that registration.
        m_GameState.MatchTime = Time.time;

        m_PlayerConnections.Add(playerState, playerOffline);
        // Players enter PlayerStates in registration order, so index 0 is the first player to
        // register and index 1 the second.
        if(m_PlayerConnections.Count == 2)
        {
            m_MatchCount++;
             BeginGame();
        }
    }

    public void OnStoppedTurn(PlayerOffline playerOffline)
    {
        // Only the current player's component may stop the turn, and only once. The delayed call
        // from ActionTaken is dropped by the m_TurnEnded check if the turn has already ended.
        if(m_PlayerConnections[m_GameState.CurrentPlayer] == playerOffline && !m_TurnEnded)
        {
            CancelTimer();
            // A stop with no action leaves the pool as a timeout does.
            bool isTimeout = !m_GameState.PlayerHasTakenAnAction;
            EndTurn(isTimeout);
        }
    }

    public void OnPlayedPosition(PlayerOffline playerOffline, int poolTilePosition, CubicCoordinates boardPosition)
    {
        // Requires a request from the current player, a non-negative pool slot and no earlier
        // action this turn; a negative slot is silently dropped.
        if(m_PlayerConnections.Count > 0 && m_PlayerConnections[m_GameState.CurrentPlayer] == playerOffline && poolTilePosition >= 0 && !m_GameState.PlayerHasTakenAnAction && !m_TurnEnded)
        {
            RuntimeTile runtimeTile = m_BoardServer.GetRuntimeTile(boardPosition);
            // Only an empty board tile can take a play; otherwise nothing changes and no action is
            // counted.
            if(runtimeTile.IsEmpty)
            {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            m_GameState.PlayerHasTakenAnAction = true;
            // The chosen model is read before UpdatePoolTile changes the pool. Slot 5 is read
            // after the update and sent to the clients as the new top model.
            int modelIdFromTheChoosenButton = m_GameState.PoolTileState.PoolTileModelIds[poolTilePosition];
            m_PoolTileServer.UpdatePoolTile(poolTilePosition);

            int newModelIdGeneratedOnTopOfPool = m_GameState.PoolTileState.PoolTileModelIds[5];
            
            // Power is read before TileModel is replaced, so the score gains the tile's power from
            // before the new model is assigned.
            m_GameState.CurrentPlayer.RuntimePlayer.Score += runtimeTile.Power;

            TileModel tileModelPlayed = m_GameConfiguration.TileModels.Find(x => x.Id == modelIdFromTheChoosenButton);
            dictionary.Add("Model Played", tileModelPlayed.NameTile);
            runtimeTile.TileModel = tileModelPlayed;
            EffectModel effectOfTheModel = tileModelPlayed.Effect;

            // Targets are resolved before the tile joins PlayerBoard, so target selection runs
            // while the new tile is not yet in its owner's board.
            List<CubicCoordinates> targetsPositions = OnEnteredBoardTriggerEffect(runtimeTile, effectOfTheModel, boardPosition);

            
            
            m_GameState.CurrentPlayer.PlayerBoard.Add(runtimeTile); 

            PlayTileFromPosition(poolTilePosition, runtimeTile.BoardPosition, modelIdFromTheChoosenButton,newModelIdGeneratedOnTopOfPool, targetsPositions);

            ActionTaken(playerOffline);

            AnalyticsEventSender.Instance.TriggerEvent("On Played Position", dictionary);
            }
        }
    }

    /// <summary>
    /// Returns the board positions of the targets that were hit, or an empty list when the effect's
    /// trigger is not OnEntersTheBoard.
    /// </summary>
    private List<CubicCoordinates> OnEnteredBoardTriggerEffect(RuntimeTile tilePlayed, EffectModel effect, CubicCoordinates boardPosition)
    {
        List<CubicCoordinates> affectedTargetsBoardPositions = new List<CubicCoordinates>();

        if(effect.Trigger == EffectTriggerType.OnEntersTheBoard)
        {
            PlayerState currentPlayer = m_GameState.CurrentPlayer;
            PlayerState opponentPlayer = m_GameState.CurrentOpponent;
            BoardState boardState = m_GameState.BoardState;

            List<RuntimeTile> affectedTargets = TargetsResolver.GetAllAffectedTargets(tilePlayed, boardPosition, currentPlayer, opponentPlayer, boardState);

            // Positions are collected before the resolver runs, so they describe the targets as
            // they were selected.
            for (int i = 0; i < affectedTargets.Count; i++)
            {
                affectedTargetsBoardPositions.Add(affectedTargets[i].BoardPosition);
            }

            EffectsResolver.ResolveOnEnteredBoardEffect(tilePlayed, affectedTargets, m_GameState);
        }

        return affectedTargetsBoardPositions;
    }

    private void PlayTileFromPosition(int poolTilePosition, CubicCoordinates positionPlayed, int modelIdFromTheChoosenButton, int newModelIdGeneratedOnTopOfPool, List<CubicCoordinates> targetsPositions)
    {
        // The same play is sent twice: first to the current player as the active view, then to the
        // opponent.
        bool isActivePlayer = true;
        m_PlayerConnections[m_GameState.CurrentPlayer].OnPlayedTileFromPosition(poolTilePosition, positionPlayed, modelIdFromTheChoosenButton, newModelIdGeneratedOnTopOfPool, targetsPositions, isActivePlayer, m_GameState.TurnCount);
        
        isActivePlayer = false;
        m_PlayerConnections[m_GameState.CurrentOpponent].OnPlayedTileFromPosition(poolTilePosition, positionPlayed, modelIdFromTheChoosenButton, newModelIdGeneratedOnTopOfPool, targetsPositions, isActivePlayer, m_GameState.TurnCount);
    }

    public void OnActivatedTilePosition(PlayerOffline playerOffline, CubicCoordinates boardPosition)
    {
        // Activation uses the turn's single action just as a play does, so each turn allows either
        // one play or one activation.
        if(m_PlayerConnections[m_GameState.CurrentPlayer] == playerOffline && !m_GameState.PlayerHasTakenAnAction && !m_TurnEnded)
        {
            RuntimeTile runtimeTileActivated = m_BoardServer.GetRuntimeTile(boardPosition);
            // Only tiles in the current player's own PlayerBoard that are not yet activated
            // qualify.
            if(m_GameState.CurrentPlayer.PlayerBoard.Contains(runtimeTileActivated) && !runtimeTileActivated.IsActivated)
            {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary.Add("Model Activated", runtimeTileActivated.TileModel.NameTile);
            AnalyticsEventSender.Instance.TriggerEvent("On Activated Tile", dictionary);
            m_GameState.PlayerHasTakenAnAction = true;
            PlayerState currentPlayer = m_GameState.CurrentPlayer;
            PlayerState opponentPlayer = m_GameState.CurrentOpponent;
            BoardState boardState = m_GameState.BoardState;
            
            // Targets are computed for any trigger, but they are only resolved and sent for
            // OnActivatesTheTile.
            List<RuntimeTile> affectedTargets = TargetsResolver.GetAllAffectedTargets(runtimeTileActivated, boardPosition, currentPlayer, opponentPlayer, boardState);

            CubicCoordinates positionActivated = runtimeTileActivated.BoardPosition;
            List<CubicCoordinates> affectedTargetsBoardPositions = new List<CubicCoordinates>();

            // The tile is marked activated even when its trigger is not OnActivatesTheTile, so it cannot be
            // activated again and the action still ends the turn.
            runtimeTileActivated.IsActivated = true;

            if(runtimeTileActivated.TileModel.Effect.Trigger == EffectTriggerType.OnActivatesTheTile)
            {
                for (int i = 0; i < affectedTargets.Count; i++)
                {
                    affectedTargetsBoardPositions.Add(affectedTargets[i].BoardPosition);
                }

                EffectsResolver.ResolveOnActivatedTileEffect(runtimeTileActivated, affectedTargets, m_GameState);

                ActiveClassEffect(positionActivated, affectedTargetsBoardPositions);
            }

            ActionTaken(playerOffline);

            }
        }
    }

    /// <summary>
    /// Same checks as activation, but nothing changes; only OnActivatesTheTile effects send their targets.
    /// </summary>
    public void OnShowTargetsForPosition(PlayerOffline playerOffline, CubicCoordinates boardPosition)
    {
        // Unlike activation, this does not check PlayerHasTakenAnAction or m_TurnEnded, so
        // previews still work after the action is spent.
        if(m_PlayerConnections[m_GameState.CurrentPlayer] == playerOffline)
        {
            RuntimeTile runtimeTileActivated = m_BoardServer.GetRuntimeTile(boardPosition);
            if(m_GameState.CurrentPlayer.PlayerBoard.Contains(runtimeTileActivated) && !runtimeTileActivated.IsActivated)
            {
            
            PlayerState currentPlayer = m_GameState.CurrentPlayer;
            PlayerState opponentPlayer = m_GameState.CurrentOpponent;
            BoardState boardState = m_GameState.BoardState;
            
            List<RuntimeTile> affectedTargets = TargetsResolver.GetAllAffectedTargets(runtimeTileActivated, boardPosition, currentPlayer, opponentPlayer, boardState);

            CubicCoordinates positionActivated = runtimeTileActivated.BoardPosition;
            List<CubicCoordinates> affectedTargetsBoardPositions = new List<CubicCoordinates>();

            if(runtimeTileActivated.TileModel.Effect.Trigger == EffectTriggerType.OnActivatesTheTile)
            {
                for (int i = 0; i < affectedTargets.Count; i++)
                {
                    affectedTargetsBoardPositions.Add(affectedTargets[i].BoardPosition);
                }

                SetTargetsClassEffect(positionActivated, affectedTargetsBoardPositions);
            }

            }
        }
    }

    private void SetTargetsClassEffect(CubicCoordinates positionActivated, List<CubicCoordinates> affectedTargetsBoardPositions)
    {
        bool isActivePlayer = true;
        m_PlayerConnections[m_GameState.CurrentPlayer].OnShowTargetsClassEffect(positionActivated, affectedTargetsBoardPositions, isActivePlayer);
        
        isActivePlayer = false;
        m_PlayerConnections[m_GameState.CurrentOpponent].OnShowTargetsClassEffect(positionActivated, affectedTargetsBoardPositions, isActivePlayer);
    }

    private void ActiveClassEffect(CubicCoordinates positionActivated, List<CubicCoordinates> affectedTargetsBoardPositions)
    {
        bool isActivePlayer = true;
        m_PlayerConnections[m_GameState.CurrentPlayer].OnActivatedClassEffect(positionActivated, affectedTargetsBoardPositions, isActivePlayer);
        
        isActivePlayer = false;
        m_PlayerConnections[m_GameState.CurrentOpponent].OnActivatedClassEffect(positionActivated, affectedTargetsBoardPositions, isActivePlayer);
    }

    private void ActionTaken(PlayerOffline playerOffline)
    {
        // Stops the countdown so a timeout cannot end the turn during this wait.
        CancelTimer();
        // Once TurnCount is above 0 the wait is one second shorter. For example, with
        // TimeAfterPlayerTakeAnAction 3 and TurnCount 2, OnStoppedTurn runs after 2 seconds, finds
        // the action flag set, and ends the turn without a timeout.
        float takeActionTime = m_GameState.TurnCount > 0 ? TimeAfterPlayerTakeAnAction - 1 : TimeAfterPlayerTakeAnAction;
        LeanTween.delayedCall(takeActionTime, () => {OnStoppedTurn(playerOffline);});

    }

    public void BeginTurn()
    {
        m_TurnEnded = false;
        if(!m_GameState.PlayerHasTakenAnAction)
        {
            // TurnCount counts the turns of both players together, so turn 1 is the starting
            // player's first turn.
            m_GameState.TurnCount ++;
            m_GameState.CurrentPlayerIndex = m_CurrentPlayerIndex;

           // Turn 1 skips spawning because BeginGame has already taken the pickable positions from
           // m_BoardServer.OnBeginGame.
           if(m_GameState.TurnCount != 1)
           {
                // PlayerHasSpawnedTilesThisTurn allows one spawn per turn; EndTurn clears it.
                if(!m_GameState.PlayerHasSpawnedTilesThisTurn)
                {
                    m_GameState.PlayerHasSpawnedTilesThisTurn = true;
                    m_GameState.EnabledToPickThisTurn = m_BoardServer.OnBeganTurn(m_GameState.TurnCount);

                    // An empty pickable list means a deadlock: the game is decided by score, and
                    // neither client is sent OnBeganTurn.
                    if(m_GameState.EnabledToPickThisTurn.Count == 0)
                    {
                        DeadLockBoard();
                        return;
                    }
                } 
                else
                {
                    m_GameState.EnabledToPickThisTurn = new List<Vector2>();
                }
                
                m_GameState.BoardState = m_BoardServer.BoardState;
           }

            m_GameState.PoolTileState = m_PoolTileServer.PoolTileState;


            bool isActivePlayer = true;

            m_PlayerConnections[m_GameState.CurrentPlayer].OnBeganTurn(m_GameState, isActivePlayer);
        
            isActivePlayer = false;
            m_PlayerConnections[m_GameState.CurrentOpponent].OnBeganTurn(m_GameState, isActivePlayer);

        }
        else
        {
            // Reached when a turn begins with an action already recorded. The turn is then stopped
            // after 3 seconds, or at once when IsLocal2Players is set.
            CancelTimer();
            LeanTween.delayedCall(!m_GameConfiguration.IsLocal2Players ? 3f: 0, () => {OnStoppedTurn(m_PlayerConnections[m_GameState.CurrentPlayer]); });
        }
        
    }

    private void EndTurn(bool isTimeout)
    {
        m_TurnEnded = true;
        List<RuntimeTile> removedTiles = new List<RuntimeTile>();

        //remove expired tiles from the field
        for (int i = 0; i < m_GameState.CurrentPlayer.PlayerBoard.Count; i++)
        {
            RuntimeTile runtimePlayerTile = m_GameState.CurrentPlayer.PlayerBoard[i];

            // Tiles whose DecrementDeathCounter returns true are reset and collected instead of
            // being removed inside this index loop. They leave PlayerBoard only after
            // TimeToStartNextTurn, so EndTurnScoringForCurrentPlayer still counts them.
            if(runtimePlayerTile.DecrementDeathCounter())
            {
                runtimePlayerTile.ResetToEmpty();
                removedTiles.Add(runtimePlayerTile);
            }
        }

        bool isActivePlayer = true;
        // The flags are cleared before both clients receive the state, so the clients see the next
        // turn's starting values.
        m_GameState.PlayerHasTakenAnAction = false;
        m_GameState.PlayerHasSpawnedTilesThisTurn = false;
        m_PlayerConnections[m_GameState.CurrentPlayer].OnEndedTurn(m_GameState, isActivePlayer, isTimeout);              

        isActivePlayer = false;
        m_PlayerConnections[m_GameState.CurrentOpponent].OnEndedTurn(m_GameState, isActivePlayer, isTimeout);

        EndTurnScoringForCurrentPlayer();  

        // When the game is decided, no next turn is scheduled; FinishGame follows from
        // CheckWinCondition.
        if(!CheckWinCondition())
        {

            Action OnEndTurnDelayFinish = () => 
            {     
               for (int i = 0; i < removedTiles.Count; i++)
               {
                   m_GameState.CurrentPlayer.PlayerBoard.Remove(removedTiles[i]);
               }
               
               // The swap comes after the removal, because removal goes through CurrentPlayer and
               // must apply to the player who just ended the turn.
               SwapPlayersEndTurn();  
               StartNexTurn();
            };
             
            LeanTween.delayedCall(TimeToStartNextTurn, OnEndTurnDelayFinish);
        }
    }

    private void DeadLockBoard()
    {
        // Setting BoardDeadLock forces CheckWinCondition to finish the game whatever the score
        // gap, and it also turns off the countdown in TurnAsyncRoutine.
        m_GameState.BoardDeadLock = true;
        CheckWinCondition();
    }

    private void StartNexTurn()
    {
        m_TurnCoroutine = StartCoroutine(TurnAsyncRoutine());
    }

    public void FinishGame(bool currentIsWinner)
    {
        // When the count equals the limit, the scene reloads after 1 second and neither client
        // receives OnFinishGame.
        if(m_MatchCount == m_MaxMachesUntilReload)
        {

            LeanTween.delayedCall(1f, ReloadScene);
        }
        else
        {
            // MatchTime held the start time, so this turns it into the elapsed seconds.
            m_GameState.MatchTime = Time.time - m_GameState.MatchTime;

            m_PoolTileServer.Reset();
               
            m_BoardServer.Reset();

            m_PlayerConnections[m_GameState.CurrentPlayer].OnFinishGame(m_GameState, currentIsWinner);
            m_PlayerConnections[m_GameState.CurrentOpponent].OnFinishGame(m_GameState, !currentIsWinner);

            // Clearing the connections and replacing m_GameState means the next match needs two
            // new registrations through OnRegisteredPlayerInGame.
            m_PlayerConnections.Clear();

            m_GameState = new GameState();
        }
    }

    private void ReloadScene()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    private void EndTurnScoringForCurrentPlayer()
    {
        // Adds the summed power of every tile on the current player's board; for example, powers
        // 2, 3 and 0 add 5.
        int score = 0;       

        for (int i = 0; i < m_GameState.CurrentPlayer.PlayerBoard.Count; i++)
        {
            RuntimeTile runtimePlayerTile = m_GameState.CurrentPlayer.PlayerBoard[i];
            score += runtimePlayerTile.Power;
        }

        m_GameState.CurrentPlayer.RuntimePlayer.Score += score;

        // Leaderboards are updated only for users, that is, for names without "AI".
        if(m_GameState.CurrentPlayer.RuntimePlayer.IsUser)
        {
            m_BiggestTurnScore.ChangeMetricLargeBetter(score);
            m_BiggestScore.ChangeMetricLargeBetter(m_GameState.CurrentPlayer.RuntimePlayer.Score);
        }
    }

    private bool CheckWinCondition()
    {
        int opponentScore = m_GameState.CurrentOpponent.RuntimePlayer.Score;
        int currentScore = m_GameState.CurrentPlayer.RuntimePlayer.Score;

        // For example, current 25, opponent 12 and threshold 10 give a difference of 13, so the
        // current player wins. TotalDifferenceToWin is truncated to an int first.
        int difference = Mathf.Abs(currentScore - opponentScore);
        int threshold = (int)m_GameConfiguration.TotalDifferenceToWin.Value;

        if(difference >= threshold || m_GameState.BoardDeadLock)
        {
            bool currentIsWinner = false;

            // A tie counts as a loss for the current player and a win for the opponent. A tie can
            // only end the game through a deadlock or a threshold of 0 or below.
            if(currentScore > opponentScore)
            {
                currentIsWinner = true;
            }

            // FinishGame runs 5 seconds later. Returning true in the meantime keeps EndTurn from
            // scheduling another turn.
            LeanTween.delayedCall(5.0f, () =>
            {
                FinishGame(currentIsWinner);
            });

            return true;
        }
        
        return false;
    }

    private void SwapPlayersEndTurn()
    {
        // Toggles between 0 and 1, so exactly two PlayerStates are expected.
        m_CurrentPlayerIndex = 1 - m_CurrentPlayerIndex;      

        m_GameState.CurrentPlayer = m_GameState.PlayerStates[m_CurrentPlayerIndex];
        m_GameState.CurrentOpponent = m_GameState.PlayerStates[1 - m_CurrentPlayerIndex];
          
    }

    private void BeginGame()
    {   
        // Until a match has been won, the second player to register (index 1) starts. After that,
        // Random.Range(0, 2) picks 0 or 1, because its integer upper bound is exclusive.
        if(!m_GameConfiguration.PlayerWonAMatch)
        {
            m_CurrentPlayerIndex = 1;
        }
        else
        {       
            m_CurrentPlayerIndex = UnityEngine.Random.Range(0, 2);     
        }

        m_GameState.StartingPlayerIndex = m_CurrentPlayerIndex;

        m_GameState.CurrentPlayer = m_GameState.PlayerStates[m_CurrentPlayerIndex];

        m_GameState.CurrentOpponent = m_GameState.PlayerStates[1 - m_CurrentPlayerIndex];

        // OnBeginGame supplies the first pickable positions, which is why BeginTurn does not call
        // m_BoardServer.OnBeganTurn on turn 1.
        m_GameState.EnabledToPickThisTurn = m_BoardServer.OnBeginGame();       

        m_GameState.BoardState = m_BoardServer.BoardState;

        m_GameState.PoolTileState = m_PoolTileServer.PoolTileState;

        InitializeGame();

        LeanTween.delayedCall(TimeUntilTheStartFirstTurn, () => 
        {
            m_TurnCoroutine = StartCoroutine(TurnAsyncRoutine());
        });
    }

    private IEnumerator TurnAsyncRoutine()
    {
        BeginTurn();

        // Outside local two-player and ranked modes, or after a deadlock, no countdown runs and
        // the turn ends only through OnStoppedTurn.
        bool isTimerCountDownEnabled = (m_GameConfiguration.IsLocal2Players || m_GameConfiguration.IsRanked) && !m_GameState.BoardDeadLock;

        if(isTimerCountDownEnabled)
        {
            // After turn 1, time starts at minus the DelayPoolTileShiftAnim value. With a delay of
            // 2 and a TurnDuration of 10, ticks -2 and -1 send nothing, 0 to 11 are sent, and the
            // timeout fires on the tick where time is 11.
            int time = m_GameState.TurnCount > 1 ? -(int)DelayPoolTileShiftAnim.Value : 0;

            while(true)
            {
                yield return new WaitForSecondsRealtime(1f);

                // Ticks use real time and are skipped while the application is unfocused or
                // Paused, so the turn clock pauses instead of catching up.
                if(Application.isFocused && !Paused)
                {
                    if(time >= 0)
                    {
                        m_PlayerConnections[m_GameState.CurrentPlayer].OnCountDown(m_GameState, time);
                        m_PlayerConnections[m_GameState.CurrentOpponent].OnCountDown(m_GameState, time);
                    }

                    if(time > TurnDuration.Value)
                    {
                        // CancelTimer stops this coroutine, so the loop does not tick again after
                        // the timeout.
                        CancelTimer();
                        bool isTimeOut = true;
                        EndTurn(isTimeOut);
                    }

                    time++;
                }
            }
        }
    }

    private void CancelTimer()
    {
        // Only the coroutine is stopped. Pending LeanTween delayed calls still run, and they
        // depend on the m_TurnEnded check in OnStoppedTurn.
        if(m_TurnCoroutine != null)
        {
            StopCoroutine(m_TurnCoroutine);
        }
    }

    private void InitializeGame()
    {
        m_GameState.BoardState = m_BoardServer.BoardState;
        m_GameState.PoolTileState = m_PoolTileServer.PoolTileState;
        m_PlayerConnections[m_GameState.CurrentPlayer].OnInitializeGame(m_GameState);  
        m_PlayerConnections[m_GameState.CurrentOpponent].OnInitializeGame(m_GameState);   

        foreach (var item in m_ResetableLeaderboards)
        {
            item.ResetMetric();
        }    
    }

    public void Pause()
    {
        Paused = true;
    }

    public void UnPause()
    {
        // Only the current player is told to unpause; the countdown resumes at the next one-second
        // tick.
        Paused = false;
        m_PlayerConnections[m_GameState.CurrentPlayer].OnUnPause(m_GameState);
    }
}
