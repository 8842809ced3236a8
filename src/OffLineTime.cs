using UnityEngine;

/// <summary>
/// 退出游戏时间
/// </summary>
public class OffLineTime
{
    /// <summary> 年 </summary>
    public int Year;
    /// <summary> 月 </summary>
    public int Mouth;
    /// <summary> 日 </summary>
    public int Day;
    /// <summary> 时 </summary>
    public int Hour;
    /// <summary> 分 </summary>
    public int Minute;
    /// <summary> 秒 </summary>
    public int Second;

}
