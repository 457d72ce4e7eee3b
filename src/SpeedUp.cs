/*
 * Runs one sword's speed boost as a small state machine that goes from idle to boosting, then to
 * cooling down, then back to idle. Start moves idle to boosting, ends any invulnerability status
 * and reads the boost length from the owner's level row. Drive, fed elapsed time, advances one
 * shared timer and switches phases, and Stop forces idle. When cooldown finishes, a coroutine
 * pulses the owner's scale as a ready cue.
 */
using UnityEngine;
using System.Collections;

public class SpeedUp
{
    private ActorSword mOwner;
    private bool mIsInSpeedUp;
    private bool mIsInCool;
    private float mSpeedTime;
    private float mCoolTime;
    /// <summary>
    /// Both phases share this timer, and it is reset to zero at every phase change, so it always
    /// counts time since the current phase began.
    /// </summary>
    private float mTimer;

    public SpeedUp(ActorSword owner)
    {
        mOwner = owner;
        mIsInSpeedUp = false;
        mIsInCool = false;
        mSpeedTime = 0.0f;
        mCoolTime = 0.0f;
        mTimer = 0.0f;
    }

    public void Start()
    {
        // Ignored while boosting or cooling down, so a second call never restarts or extends a
        // running boost.
        if (mIsInSpeedUp || mIsInCool)
        {
            return;
        }
        StatusUnBeatable unbeatable = mOwner.GetUnBeatableStatus();
        if(unbeatable != null)
        {
            // Swords not flagged is_me keep invulnerability for at least one second before they
            // may boost; the is_me sword can boost at once, which ends its invulnerability early.
            if(!mOwner.mBindBattleActor.is_me && unbeatable.mElapseTime < 1.0f)
            {
                return;
            }
            mOwner.EndUnBeatableStatus();
        }

        // The boost sound plays only when the owner is inside the scene viewport.
        if (Singleton<CombatMgr>.instance.mScene.IsInViewPort(mOwner.GetLocalPosition()))
        {
            mOwner.PlaySpeedUpAudio();
        }

        mTimer = 0.0f;
        mIsInSpeedUp = true;
        CsvExp csvExp = CsvExp.GetCsvData(mOwner.mExp.mLevel);
        // The length is read once at start, so a level change during the boost does not alter it.
        mSpeedTime = csvExp.speed_up_time;
        mOwner.SetSpeedUp(true);
    }

    public void Stop()
    {
        mIsInSpeedUp = false;
        mIsInCool = false;
        mSpeedTime = 0.0f;
        mCoolTime = 0.0f;
        mTimer = 0.0f;
    }

    public void Drive(float elapseTime)
    {
        if (mIsInSpeedUp)
        {

            mTimer += elapseTime;
            // Strict comparison: with speed_up_time 3 and steps of 0.5, the boost ends on the
            // seventh step, when the timer reaches 3.5, not at 3.0.
            if (mTimer > mSpeedTime)
            {
                mTimer = 0.0f;
                mIsInSpeedUp = false;
                mIsInCool = true;
                CsvExp csvExp = CsvExp.GetCsvData(mOwner.mExp.mLevel);
                // The cooldown length is taken from the level row at the moment the boost ends.
                mCoolTime = csvExp.cool_time;
                mOwner.SetSpeedUp(false);
            }
        }
        else if (mIsInCool)
        {
            mTimer += elapseTime;
            if(mTimer > mCoolTime)
            {
                mTimer = 0.0f;
                mIsInCool = false;
                // The ready animation starts only when cooldown completes, not when Stop resets
                // the state.
                Coroutine.DispatchService(Co_ShowReady(), null, null, null);
            }
        }
    }

    public bool IsInSpeedUp()
    {
        return mIsInSpeedUp;
    }

    public bool IsInCooldown()
    {
        return mIsInCool;
    }

    /// <summary>
    /// Applies the same rule as the guard in Start, but without side effects, so tactics can ask
    /// before they call Start.
    /// </summary>
    public bool CanSpeedUp()
    {
        var unbeatable = mOwner.GetUnBeatableStatus();
        if (unbeatable != null)
        {
            if (!mOwner.mBindBattleActor.is_me && unbeatable.mElapseTime < 1.0f)
            {
                return false;
            }
        }

        return !mIsInSpeedUp && !mIsInCool;
    }

    /// <summary>
    /// Animates scale in three phases stepping by delta: with time1 at zero the first loop body
    /// does not execute, the second eases toward 1.1 times the level scale over 0.1 s, and the
    /// third eases back to the level scale over 0.1 s. Each step stops the coroutine if the owner
    /// is no longer alive.
    /// </summary>
    IEnumerator Co_ShowReady()
    {
        float time1 = 0.0f;
        float time2 = 0.1f;
        float time3 = 0.1f;
        float scale1 = 1.0f;
        float scale2 = 1.1f;
        float timer = 0.0f;
        float delta = 0.02f;
        while(timer < time1)
        {
            CsvExp curExp = CsvExp.GetCsvData(mOwner.mExp.mLevel);
            float scale = curExp.scale;
            float s = Mathf.Lerp(scale, scale * scale1, timer / time1);
            if(mOwner == null || !mOwner.IsAlive)
            {
                yield break;
            }
            mOwner.SetScale(s);

            timer += delta;
            yield return new WaitForSeconds(delta);
        }

        timer = 0.0f;
        while (timer < time2)
        {
            CsvExp curExp = CsvExp.GetCsvData(mOwner.mExp.mLevel);
            if (mOwner == null || !mOwner.IsAlive)
            {
                yield break;
            }
            float scale = mOwner.GetScale();
            // Each step lerps from the current scale rather than the starting one, so progress
            // compounds: at timer 0.05 the scale moves halfway from wherever it is now toward the
            // target.
            float s = Mathf.Lerp(scale, curExp.scale * scale2, timer / time2);
            mOwner.SetScale(s);

            timer += delta;
            yield return new WaitForSeconds(delta);
        }

        timer = 0.0f;
        while (timer < time3)
        {
            CsvExp curExp = CsvExp.GetCsvData(mOwner.mExp.mLevel);
            if (mOwner == null || !mOwner.IsAlive)
            {
                yield break;
            }
            float scale = mOwner.GetScale();
            float s = Mathf.Lerp(scale, curExp.scale, timer / time3);
            mOwner.SetScale(s);

            timer += delta;
            yield return new WaitForSeconds(delta);
        }
    }
}
