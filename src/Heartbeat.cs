/*
 * Calls the action registered for each HeartbeatType every time its interval of game time
 * (Time.deltaTime summed over Drive calls) has passed. The interval and the action can be set in
 * either order; a type without an interval is not called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Heartbeat
{
    private Dictionary<HeartbeatType, float> mIntervals = new Dictionary<HeartbeatType, float>();
    private Dictionary<HeartbeatType, float> mTimers = new Dictionary<HeartbeatType, float>();
    private Dictionary<HeartbeatType, Action> mActions = new Dictionary<HeartbeatType, Action>();

    public void SetHeartbeatInterval(HeartbeatType type, float seconds)
    {
        mIntervals[type] = seconds;
    }

    public void RegisterHeartbeat(HeartbeatType type, Action action)
    {
        mActions[type] = action;
        mTimers[type] = 0f;
    }

    public void Drive()
    {
        float elapse = Time.deltaTime;
        List<HeartbeatType> types = new List<HeartbeatType>(mActions.Keys);
        for (int i = 0; i < types.Count; i++)
        {
            HeartbeatType type = types[i];
            float interval;
            if (!mIntervals.TryGetValue(type, out interval))
            {
                continue;
            }

            float timer = mTimers[type] + elapse;
            if (interval <= 0f)
            {
                // No interval: called on every Drive.
                mTimers[type] = 0f;
                mActions[type]();
                continue;
            }

            // One call per full interval that has passed, the rest carried over.
            while (timer >= interval)
            {
                timer -= interval;
                mActions[type]();
            }
            mTimers[type] = timer;
        }
    }
}
