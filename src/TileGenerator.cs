/*
 * Picks a random TileModel for a new tile: class, abomination or minion. The constructor loads the
 * paths, the abomination asset and the game configuration from Resources. It then turns the
 * remote-setting percentages into two cumulative thresholds, and GetRandomTile compares one draw
 * from 0 to 100 against them. Class and minion models are picked with equal chance from the
 * configured list, filtered by type.
 */
using System.Collections.Generic;
using UnityEngine;

public class TileGenerator {
    AbominationTile m_AbominationTile;
    float TheCubeTilePercent;
    float ClassTilesPercent;
    float AbominationTilePercent;
    GamePaths m_GamePaths;
    GameConfiguration m_GameConfiguration;

    public TileGenerator( ) {
        m_GamePaths = Resources.Load<GamePaths>(@"GamePaths");
        m_AbominationTile = Resources.Load<AbominationTile>(m_GamePaths.PathTileAbomination);
        m_GameConfiguration = Resources.Load<GameConfiguration>(m_GamePaths.PathGameConfiguration);

        DefinePercentages();
    }

    void DefinePercentages() {
        // These defaults are used when remote settings hold no value for a key.
        int AbominationPercentProbabilityInRemoteSettings = 20;
        int ClassTilePercentProbabilityInRemoteSettings = 45;

        AbominationPercentProbabilityInRemoteSettings = UnityEngine.RemoteSettings.GetInt(
                                    "PercentForAbomination", AbominationPercentProbabilityInRemoteSettings);
        ClassTilePercentProbabilityInRemoteSettings = UnityEngine.RemoteSettings.GetInt(
                                "PercentForClassTile", ClassTilePercentProbabilityInRemoteSettings);
        
        // A locked category keeps its threshold at 0.
        if ( m_GameConfiguration.IsClassTilesUnlocked ) {
            ClassTilesPercent = ClassTilePercentProbabilityInRemoteSettings;
        }
        
        if ( m_GameConfiguration.IsAbominationTileUnlocked ) {
            // The thresholds are cumulative: with 45 and 20, the abomination band runs from 45 up
            // to 65. With class tiles locked it runs from 0 up to 20. With abominations locked
            // this stays 0, and no draw falls in that band.
            AbominationTilePercent =  ClassTilesPercent + AbominationPercentProbabilityInRemoteSettings;
        }
    }

    int GetRandom(int i, int j) {
        return Random.Range(i, j);
    }

    float GetRandom(float i, float j) {
        // The float overload of Random.Range includes both ends; the int overload leaves out the
        // upper bound.
        return Random.Range(i, j);
    }

    public TileModel GetRandomTile() {
        TileModel ChosenModel;
        float RandomValue = GetRandom(0f, 100f);
        
        // A draw of 50 with thresholds 45 and 65 fails this test, passes the next and gives the
        // abomination.
        if ( RandomValue < ClassTilesPercent ) {
            ChosenModel =  GenerateClass();
        }
        
        else if (RandomValue < AbominationTilePercent) {
            ChosenModel = m_AbominationTile;
        }

        else {
            ChosenModel = GenerateMinion();
        }
        
        return ChosenModel;
    }
    
    public TileModel GenerateMinion() {
        List<TileModel> list = m_GameConfiguration.TileModels.FindAll(x => x is MinionTile);
        // The index runs from 0 to Count − 1, so the configuration needs at least one MinionTile.
        int i = GetRandom(0, list.Count);
        return list [i];
    }

    TileModel GenerateClass() {
      List<TileModel> list = m_GameConfiguration.TileModels.FindAll(x => x is ClassTile);
      int i = GetRandom(0, list.Count);
      return list [i];
    }
}
