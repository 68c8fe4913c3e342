using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 定时器: calls an action after a delay, a number of times, on the frame loop (scaled time).
/// Lives on its own object that survives scene loads, made on first use.
/// </summary>
public class Timer : MonoBehaviour
{
    public class TimerProc
    {
        public float delay;
        /// <summary>
        /// Calls left; 0 or less repeats until removed.
        /// </summary>
        public int times;
        public Action action;
        public float remain;
    }

    private static Timer s_instance;

    public static Timer Instance
    {
        get
        {
            if (s_instance == null)
            {
                var go = new GameObject("Timer");
                DontDestroyOnLoad(go);
                s_instance = go.AddComponent<Timer>();
            }
            return s_instance;
        }
    }

    private readonly List<TimerProc> m_procs = new List<TimerProc>();

    /// <summary>
    /// Calls the action every delay seconds, times times (0 or less: until removed).
    /// </summary>
    public TimerProc Add(float delay, int times, Action action)
    {
        var proc = new TimerProc();
        proc.delay = delay;
        proc.times = times;
        proc.action = action;
        proc.remain = delay;
        m_procs.Add(proc);
        return proc;
    }

    public void Remove(TimerProc proc)
    {
        m_procs.Remove(proc);
    }

    void Update()
    {
        // A copy, so actions may add or remove timers.
        var procs = m_procs.ToArray();
        foreach (var proc in procs)
        {
            if (!m_procs.Contains(proc))
            {
                continue;
            }
            proc.remain -= Time.deltaTime;
            if (proc.remain > 0f)
            {
                continue;
            }
            proc.remain += proc.delay;
            if (proc.times > 0 && --proc.times == 0)
            {
                m_procs.Remove(proc);
            }
            try
            {
                proc.action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
