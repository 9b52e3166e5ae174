using UnityEngine;

/// <summary>
/// Options for showing a window. Navigation logic runs by default; every other flag defaults to
/// false.
/// </summary>
public class ShowWindowData
{
    /// <summary>
    /// 如果目标面板已经是topwindow状态，强制刷新打开面板方法。
    /// </summary>
    public bool forceResetWindow;
    /// <summary>
    /// 强制清理回退队列信息。
    /// </summary>
    public bool forceClearBackSeqData;
    /// <summary>
    /// 面板方法参数。
    /// </summary>
    public BaseWindowContextData contextData;
    /// <summary>
    /// 是否执行导航逻辑。
    /// </summary>
    public bool executeNavLogic = true;
    /// <summary>
    /// 是否智能判断，如果适合，完成导航逻辑。
    /// </summary>
    public bool checkNavigation;
    /// <summary>
    /// 是否忽略加入导航回退队列的操作。比如窗口二阶，从代码中后退到一阶，不需要重新加入繁琐的navdata。
    /// </summary>
    public bool ignoreAddNavData;
}
