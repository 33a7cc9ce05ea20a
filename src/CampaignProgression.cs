/*
 * Serializable record of campaign progress: board and pool-tile levels, win margin, owned tile ids
 * and four upgrade prices.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class CampaignProgression
{
    public int m_BoardLevelCampaign;
    public int m_PoolTileLevelCampaign;
    public int m_TotalDifferenceToWinCampaign;
    public List<int> m_TilesIdsCampaign = new List<int>();
    public int m_PricePool;
    public int m_PriceTiles;
    public int m_PriceBoardLevel;
    public int m_PricePoolTileLevel;
}
