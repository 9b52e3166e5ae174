/*
 * Declares RankItemData, holding a player's name, head icon and description, plus window context
 * data that lists such items.
 */
using System.Collections.Generic;
using UnityEngine;
using TinyFrameWork;


public class RankItemData
{
    public string playerName { get; set; }

    public string headIcon { get; set; }

    public string playerDescription { get; set; }
}
public class ContextDataRank : BaseWindowContextData
{
    public List<RankItemData> listRankItemDatas { get; set; }
}
