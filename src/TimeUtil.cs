/*
 * Static date helpers plus a per-frame timer queue. AddTimer appends a TimerData. Update lowers
 * each waitTime by Time.deltaTime, runs the callback once it reaches zero or less, and removes the
 * entry. CancelTimerAll drops all pending timers without running them.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class TimeUtil:MonoBehaviour
{
    private List<TimerData> list = new List<TimerData>();
    public void Init()
    {
    }
    #region DateTime CS
    /// <summary>  
    /// 获取1970以来的毫秒数  
    /// </summary>  
    /// <returns></returns>  
    public static long GetNowTimeFrom1970()
    {
        // The epoch is converted to local time, so subtracting the local DateTime.Now gives
        // milliseconds since the Unix epoch.
        DateTime start = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        return (long)(DateTime.Now - start).TotalMilliseconds;
    }

    /// <summary>  
    /// 将时间转为1970以来的毫秒数  
    /// </summary>  
    /// <returns></returns>  
    public static long GetTimeFrom1970(DateTime dateTime)
    {
        DateTime start = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        // Expects dateTime in local time, on the same basis as the local epoch.
        return (long)(dateTime - start).TotalMilliseconds;
    }

    /// <summary>  
    /// 计算两个日期的差值  
    /// </summary>  
    /// <param name="dateBegin"></param>  
    /// <param name="dateEnd"></param>  
    /// <returns></returns>  
    public static double ExecDateDiff(DateTime dateBegin, DateTime dateEnd)
    {
        TimeSpan ts1 = new TimeSpan(dateBegin.Ticks);
        TimeSpan ts2 = new TimeSpan(dateEnd.Ticks);
        // Duration() makes the result non-negative in either argument order; for example, 10:02
        // and 10:00 give 120 seconds both ways.
        TimeSpan ts = ts1.Subtract(ts2).Duration();
        return ts.TotalSeconds;
    }
    /// <summary>
    /// 添加Timer
    /// </summary>
    /// <param name="timerData">多少秒后调用的方法</param>
    public void AddTimer(TimerData timerData)
    {
        list.Add(timerData);
    }
    public void Update()
    {
        if (list.Count > 0)
        {
            for (int i = 0; i < list.Count; i++)
            {
                list[i].waitTime -= Time.deltaTime;
                if (list[i].waitTime <= 0)
                {
                    if (list[i].m_CallBack != null)
                    {
                        list[i].m_CallBack();
                    }
                    if (list.Count > 0)
                    {
                        list.RemoveAt(i);
                    }
                    // Steps back so the entry that shifted into slot i after RemoveAt is still
                    // processed this frame.
                    i--;
                }
            }
        }
    }
    public void CancelTimerAll()
    {
        list.Clear();
    }
    #endregion
}
public class TimerData
{
 public Action m_CallBack;
 public  float waitTime;

    public TimerData(float waitTime,Action callBack)
    {
        this.waitTime = waitTime;
        this.m_CallBack = callBack;
    }
}
