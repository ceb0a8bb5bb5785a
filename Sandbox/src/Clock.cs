using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's clock: Now is the date and time when the clock started plus the time that has passed
/// in the game since, and SetTimer calls a handler once, after the given seconds.
/// </summary>
public class Clock
{
    public delegate void TimeOverHandle();

    class Timer
    {
        public float dueTime;
        public TimeOverHandle handler;
    }

    DateTime startDate;
    float startTime;
    float timeSinceStartBase;
    List<Timer> timers = new List<Timer>();

    public void Start()
    {
        startDate = DateTime.Now;
        startTime = Time.realtimeSinceStartup;
        timeSinceStartBase = startTime;
        timers.Clear();
    }

    public DateTime Now
    {
        get { return startDate.AddSeconds(Time.realtimeSinceStartup - startTime); }
    }

    /// <summary>
    /// Seconds since the clock started or since ResetTimeSinceStart.
    /// </summary>
    public float TimeSinceStart
    {
        get { return Time.realtimeSinceStartup - timeSinceStartBase; }
    }

    public void ResetTimeSinceStart()
    {
        timeSinceStartBase = Time.realtimeSinceStartup;
    }

    public void SetTimer(float seconds, TimeOverHandle handler)
    {
        Timer timer = new Timer();
        timer.dueTime = Time.realtimeSinceStartup + seconds;
        timer.handler = handler;
        timers.Add(timer);
    }

    public void Update()
    {
        foreach (Timer timer in timers.ToArray())
        {
            if (timer.dueTime <= Time.realtimeSinceStartup)
            {
                timers.Remove(timer);
                timer.handler();
            }
        }
    }

    public void Shutdown()
    {
        timers.Clear();
    }
}
