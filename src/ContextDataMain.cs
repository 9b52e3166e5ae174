/*
 * Declares a record of player name, icon and description, plus window context data holding a
 * RankItemData list.
 */
using System.Collections.Generic;
using UnityEngine;
using TinyFrameWork;

public class MessageItemData
{
    public string playerName { get; set; }

    public string headIcon { get; set; }

    public string playerDescription { get; set; }
}
public class ContextDataMain : BaseWindowContextData
{
    public List<RankItemData> listRankItemDatas { get; set; }
}
