/*
 * Keeps the server's pool state as six tile ids: three minions first, then three random tiles. It
 * also advances the pool after a tile in slot 0–2 is played. UpdatePoolTile swaps ids along the
 * same index pairs the client animates, then puts a fresh random id in slot 5. PoolTileState
 * converts to and from NetworkedPoolTileState by copying between a list and an array.
 */
using SmartTransaction;
using System.Collections.Generic;

public class PoolTileServerController
{
    private PoolTileState m_PoolTileState;
    private TileGenerator m_TileGenerator;
 
    public PoolTileServerController()
    {
        m_TileGenerator = new TileGenerator();
        Reset();
    }

    public TileModel GenerateRandomModel()
    {
        return m_TileGenerator.GetRandomTile();
    }

    public void UpdatePoolTile(int poolTilePosition)
    {
        // For ids [a,b,c,d,e,f] with FirstPosition, swapping 3 and 0 gives [d,b,c,a,e,f], swapping
        // 5 and 3 gives [d,b,c,f,e,a], and then slot 5 becomes new. The played id a is dropped.
        switch ((PoolTilePosition)poolTilePosition)
        {
            case PoolTilePosition.FirstPosition:
                ShiftButtonsModelIds(3, 0);
                ShiftButtonsModelIds(5, 3);
                break;
            case PoolTilePosition.SecondPosition:
                ShiftButtonsModelIds(3,1);
                ShiftButtonsModelIds(5,3);
                break;
            case PoolTilePosition.ThirdPosition:
                ShiftButtonsModelIds(4,2);
                ShiftButtonsModelIds(5, 4);
                break;
        }
        m_PoolTileState.PoolTileModelIds[5] = GenerateRandomModel().Id;

    }
    private void ShiftButtonsModelIds(int i,int j)
    {
        int temp;
        // A swap rather than a copy, so no id is duplicated before slot 5 is overwritten.
        temp = m_PoolTileState.PoolTileModelIds[i];
        m_PoolTileState.PoolTileModelIds[i] = m_PoolTileState.PoolTileModelIds[j];
        m_PoolTileState.PoolTileModelIds[j] = temp;
    }

    public PoolTileState PoolTileState
    {
        get
        {
            return m_PoolTileState;
        }
        set
        {
            m_PoolTileState = value;
        }
    }

    public void Reset()
    {
        // A new state object replaces the old one, so anything still holding the previous
        // PoolTileState does not see the reset.
        m_PoolTileState = new PoolTileState();
        // Slots 0–2 always start as minions; slots 3–5 may hold any generated tile.
        for (int i = 0; i < 3; ++i)
        {
            var randomTile = m_TileGenerator.GenerateMinion();
            m_PoolTileState.PoolTileModelIds.Add(randomTile.Id);
        }
        for (int i = 3; i < 6; ++i)
        {
            var randomTile = m_TileGenerator.GetRandomTile();
            m_PoolTileState.PoolTileModelIds.Add(randomTile.Id);
        }

    }
}

public class PoolTileState
{
    public List<int> PoolTileModelIds = new List<int>();

    public NetworkedPoolTileState NetworkedPoolTileState
    {
        get
        {
            NetworkedPoolTileState networkedPoolTileState;
            networkedPoolTileState = new NetworkedPoolTileState();
            // Each get builds a fresh array, so changing the networked copy does not affect
            // PoolTileModelIds.
            networkedPoolTileState.PoolTileIds = new int[PoolTileModelIds.Count];            
            for (int i = 0; i < PoolTileModelIds.Count; ++i)
            {
                networkedPoolTileState.PoolTileIds[i] = PoolTileModelIds[i];
            }
            return networkedPoolTileState;
        }
        set
        {
            // The setter builds a new list from the incoming array instead of keeping that array.
            PoolTileModelIds = new List<int>(value.PoolTileIds);
        }
    }
}
