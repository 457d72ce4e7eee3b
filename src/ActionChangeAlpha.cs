/*
 * Fades an actor's alpha from one value to another over a set time, then restarts from the start
 * value, repeating until End marks it finished.
 */
using UnityEngine;

public class ActionChangeAlpha : ActionBase {
    float mFrom;
    float mTo;
    float mTime;
    float mTimer;

    public ActionChangeAlpha(float from, float to, float time)
    {
        mFrom = from;
        mTo = to;
        mTime = time;
        mTimer = 0;
        IsEnd = false;
    }

	public override void DriveAction(Actor actor, float elapseSec)
	{
        mTimer += elapseSec;

        // Lerp clamps the ratio, so a timer past mTime holds alpha at mTo for that tick.
        float resultAlpha = Mathf.Lerp(mFrom, mTo, mTimer / mTime);

        actor.SetAlpha(resultAlpha);

        if(mTimer > mTime)
        {
            mTimer = 0;
        }
	}

    public void End()
    {
        IsEnd = true;
    }
}
