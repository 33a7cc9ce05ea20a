/*
 * Holds the tile, board, pool and win-target assets for every game mode, and copies one mode's set
 * into the shared BoardModel, TileModels, PoolTileModel and TotalDifferenceToWin fields that the
 * rest of the game reads. Setting CurrentMode, or enabling the asset, runs SetupGameMode, which
 * calls the matching Setup method; each Setup method also rewrites CurrentGameMode itself. The
 * unlock properties then inspect whichever tile list is currently selected. PlayerWonAMatch is not
 * kept on the asset but read from and written to a save file through SaveSystem.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Variables/GameConfiguration")]
public class GameConfiguration : ScriptableObject
{
   /// <summary>
   /// The save file is read on every get, and a missing file reads as false. Setting false writes
   /// nothing, so once true has been stored it stays true.
   /// </summary>
   public bool PlayerWonAMatch
   {
      get
      {
         object obj = SaveSystem.Load<WonMatch>("/PlayerWonAMatch.json");
         if (obj != null)
            return ((WonMatch)obj).Won;

         return false;
      }
      set
      {
         if (value)
         {
            WonMatch wm = new WonMatch();
            wm.Won = value;
            SaveSystem.Save(wm, "/PlayerWonAMatch.json");
         }
      }
   }

   public bool IsLocal2Players
   {
      get
      {
         return CurrentGameMode == GameMode.Local2Players;
      }
   }

   public bool IsCampaign
   {
      get
      {
         return CurrentGameMode == GameMode.Campaign;
      }
   }

   public bool IsRanked
   {
      get
      {
         return CurrentGameMode == GameMode.Ranked;
      }
   }

   public List<TileModel> m_Tiles;


   public BoardModel m_BoardMultiplayer;
   public PoolTileModel m_PoolTileMultiplayer;
   public FloatVariable TotalDifferenceToWinMultiplayer;


   public BoardModel m_BoardCampaign;
   public PoolTileModel m_PoolTileCampaign;
   public FloatVariable TotalDifferenceToWinCampaign;


   public BoardModel m_BoardRanked;
   public PoolTileModel m_PoolTileRanked;
   public FloatVariable TotalDifferenceToWinRanked;


   public BoardModel[] m_BoardRandom;
   public PoolTileModel m_PoolTileRandom;
   public FloatVariable TotalDifferenceToWinRandom;

   private GameMode CurrentGameMode;

   /// <summary>
   /// Unlike a direct write to the private field, assigning here reapplies the mode's assets at
   /// once.
   /// </summary>
   public GameMode CurrentMode
   {
      get
      {
         return CurrentGameMode;
      }

      set
      {
         CurrentGameMode = value;

         SetupGameMode();
      }
   }

   /// <summary>
   /// The set selected for the current mode. The Setup methods fill it, and every mode change
   /// overwrites it.
   /// </summary>
   public List<TileModel> TileModels;
   public BoardModel BoardModel;
   public PoolTileModel PoolTileModel;
   public FloatVariable TotalDifferenceToWin;

   private void OnEnable()
   {
      SetupGameMode();
   }

   /// <summary>
   /// GameMode.Test leaves the previously selected set untouched.
   /// </summary>
   private void SetupGameMode()
   {
      switch (CurrentGameMode)
      {
         case GameMode.Campaign:
            SetupCampaignGame();
            break;
         case GameMode.Local2Players:
            SetupLocal2Players();
            break;
         case GameMode.Ranked:
            SetupRankedGame();
            break;
         case GameMode.Random:
            SetupRandomGame();
            break;
         case GameMode.Test:
            break;
      }
   }

   /// <summary>
   /// Each tile is kept with a one-in-two chance; the pass repeats until a minion is kept, since
   /// the pool always starts with minions, but an m_Tiles without one would loop forever.
   /// </summary>
   public void SetupRandomGame()
   {
      List<TileModel> tilesForRandomGame = new List<TileModel>();
      while(!tilesForRandomGame.Exists(x => x is MinionTile))
      {
         for(int i = 0; i < m_Tiles.Count; i++)
         {
            if (UnityEngine.Random.Range(0.0f, 1.0f) > 0.5f)
               tilesForRandomGame.Add(m_Tiles[i]);
         }
      }


      CurrentGameMode = GameMode.Random;

      // The integer overload of Range excludes its upper bound, so any index from 0 to Length-1
      // can be picked.
      BoardModel = m_BoardRandom[UnityEngine.Random.Range(0, m_BoardRandom.Length)];
      TileModels = tilesForRandomGame;
      PoolTileModel = m_PoolTileRandom;
      // Writes into the shared FloatVariable asset, scaling the base target by a factor between 1
      // and 2; a base of 10 gives a target between 10 and 20.
      TotalDifferenceToWin.Value = TotalDifferenceToWinRandom.Value * UnityEngine.Random.Range(1.0f, 2.0f);
   }


   public void SetupLocal2Players()
   {
      CurrentGameMode = GameMode.Local2Players;

      BoardModel = m_BoardMultiplayer;
      TileModels = m_Tiles;
      PoolTileModel = m_PoolTileMultiplayer;
      // The setup methods change the target's Value rather than swap the variable, so every holder
      // of TotalDifferenceToWin sees the new number.
      TotalDifferenceToWin.Value = TotalDifferenceToWinMultiplayer.Value;
   }

   public void SetupCampaignGame()
   {
      CurrentGameMode = GameMode.Campaign;

      BoardModel = m_BoardCampaign;
      TileModels = m_Tiles;
      PoolTileModel = m_PoolTileCampaign;
      TotalDifferenceToWin.Value = TotalDifferenceToWinCampaign.Value;
   }

   public void SetupRankedGame()
   {
      CurrentGameMode = GameMode.Ranked;

      BoardModel = m_BoardRanked;
      TileModels = m_Tiles;
      PoolTileModel = m_PoolTileRanked;
      TotalDifferenceToWin.Value = TotalDifferenceToWinRanked.Value;
   }

   /// <summary>
   /// Each unlock check looks at the currently selected TileModels, so its answer follows the mode;
   /// in Random mode it depends on which tiles the random draw kept.
   /// </summary>
   public bool IsClassTilesUnlocked
   {
      get
      {
         return TileModels.Exists(x => x is ClassTile);
      }
   }


   public bool IsAbominationTileUnlocked
   {
      get
      {
         return TileModels.Exists(x => x is AbominationTile);
      }
   }

   public bool IsMinionsTilesUnlocked
   {
      get
      {
         return TileModels.Exists(x => x is MinionTile);
      }
   }
}
