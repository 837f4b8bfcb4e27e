/*
 * Runs delayed and repeating callbacks on Time.time, polled by Update; ids start at 1 and only
 * grow.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Timers on game time: first run after the delay, then every interval, count times (-1 = for ever).
/// </summary>
public class TimerManager
{
    public static readonly TimerManager Inst = new TimerManager();

    private class Timer { public int Id, Count; public float Next, Interval; public Action<object> Callback; public object Param; }
    private readonly List<Timer> m_Timers = new List<Timer>();
    private int m_NextId = 1;

    public int AddTimer(float delay, float interval, int count, Action<object> callback, object param = null)
    {
        Timer t = new Timer { Id = m_NextId++, Count = count, Next = Time.time + delay, Interval = interval, Callback = callback, Param = param };
        m_Timers.Add(t);
        return t.Id;
    }

    public void RemoveTimer(int id)
    {
        m_Timers.RemoveAll(t => t.Id == id);
    }

    public void Update()
    {
        float now = Time.time;
        foreach (Timer t in m_Timers.ToArray())
        {
            // Timers that are not yet due, or were removed by an earlier callback in this pass,
            // are skipped; each timer fires at most once per Update, however late it is.
            if (t.Next > now || !m_Timers.Contains(t)) continue;
            // Only a positive count is used up, so 0 or -1 repeats for ever, and a timer is
            // removed before its last callback runs.
            if (t.Count > 0 && --t.Count == 0) m_Timers.Remove(t);
            // The next run counts from now, not from the missed due time, and a negative interval
            // acts as 0, firing every Update.
            t.Next = now + Mathf.Max(t.Interval, 0f);
            try { t.Callback(t.Param); }
            catch (Exception ex) { LogModule.ErrorLog("timer " + t.Id + ": " + ex); }
        }
    }
}
