/*
 * Abstract base for actor actions that a driver advances each frame with elapsed seconds.
 */
using UnityEngine;

public abstract class ActionBase {
    public bool IsStarted { get; protected set; }

    public bool IsEnd { get; protected set; }

    public System.Action mOnEnd;

    protected ActionBase() {
        
    }

	public abstract void DriveAction(Actor actor, float elapseSec);
}
