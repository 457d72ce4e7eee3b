/*
 * Experience stat that rolls over into levels from the CsvExp table. Add compares the total with
 * the current level's requirement from GetExpMax. On reaching it, the level rises, the surplus
 * carries over and mOnLevelUp receives the new level. A recursive Add(0) then lets a large surplus
 * fill further levels. When the next level has no row, experience is held at the current maximum.
 */
using System;

public class AttribExp : Attrib
{
    public int mMaxLevel;
    public int mLevel;

    public Action<int> mOnLevelUp;

	public AttribExp(Action<int> onLevelUp)
    {
        mOnLevelUp = onLevelUp;
        mMaxLevel = CsvExp.GetMaxLevel();
        mLevel = 1;
        Set(0);
    }

    public override void Add(int addVal)
    {
        int expMax = GetExpMax();
        // Example: require_exp 10, Val 7, add 25. The level goes up, 22 carries over, and Add(0)
        // repeats the test against the next level's requirement.
        if (Val + addVal >= expMax)
        {
            //升级
            int targetLevel = mLevel + 1;
            if (CsvExp.GetCsvData(targetLevel) != null)
            {
                mLevel = targetLevel;
                int extraExp = Val + addVal - expMax;
                Set(extraExp);
                if (mOnLevelUp != null)
                {
                    mOnLevelUp(mLevel);
                }
                // What is left may fill the new level too.
                Add(0);
            }
            else
            {
                // At the last table row, experience stays at the maximum, which IsExpFull then
                // reports as true.
                Set(expMax);
            }
        }
        else
        {
            base.Add(addVal);
        }
    }

    public override void Sub(int subVal)
    {
        // Floors experience at zero; Sub never lowers the level.
        if (Val - subVal <= 0)
        {
            Set(0);
        }
        else
        {
            base.Sub(subVal);
        }
    }

    public override void Set(int val)
    {
        base.Set(val);
    }

    public int GetExpMax()
    {
        var csvExp = CsvExp.GetCsvData(mLevel);
        if (csvExp == null)
        {
            LogMgr.Log(ClientLogType.Error, "csvExp is null, level = {0}", mLevel);
            // After logging, falls back to 1, so any add of at least 1 at a missing level tries a
            // level-up.
            return 1;
        }
        else
        {
            return csvExp.require_exp;
        }
    }

    public bool IsTopLevel()
    {
        // mMaxLevel is read only once, in the constructor.
        return mLevel == mMaxLevel;
    }

    public bool IsExpFull()
    {
        int expMax = GetExpMax();
        if (Val == expMax)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Moves straight to the given level and clears experience, without raising mOnLevelUp.
    /// </summary>
    public void SetLevel(int level)
    {
        mLevel = level;
        Set(0);
    }
}
