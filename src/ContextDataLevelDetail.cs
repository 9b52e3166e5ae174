/*
 * Window context data carrying a level id, name, description and star count.
 */
using UnityEngine;
using TinyFrameWork;

public class ContextDataLevelDetail : BaseWindowContextData
{
    public int levelId { get; set; }

    public string levelName { get; set; }

    public string levelDescription { get; set; }

    public int starCount { get; set; }
}
