using UnityEngine;

/// <summary>
/// Plain date holder with no validation; unset fields stay zero.
/// </summary>
public class TimeData {

    /// <summary> 年</summary>
    public int Year;
    /// <summary> 月</summary>
    public int Mouth;
    /// <summary> 日</summary>
    public int Day;

}
