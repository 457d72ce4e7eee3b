/*
 * Energy stat kept between 0 and mMaxVal. The constructor fills it to the maximum.
 */
using UnityEngine;

public class AttribEnergy : Attrib
{
    public int mMaxVal;
    public AttribEnergy(int maxEnergy)
    {
        mMaxVal = maxEnergy;
        Set(maxEnergy);
    }

    /// <summary>
    /// True only when at least subVal remains. Sub therefore does nothing at all rather than partly
    /// draining, so Val 3 minus 5 stays 3.
    /// </summary>
    public bool CanSub(int subVal)
    {
        if (Val >= subVal)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Ignores addVal: any value below the cap allows the add, and Add clamps afterwards. With Val
    /// 8, max 10 and add 5, the result is 10.
    /// </summary>
    public bool CanAdd(int addVal)
    {
        if (Val < mMaxVal)
        {
            return true;
        }
        return false;
    }

    public override void Add(int addVal)
    {
        if (CanAdd(addVal))
        {
            int newVal = Mathf.Min(Val + addVal, mMaxVal);
            Set(newVal);
        }
    }

    public override void Sub(int subVal)
    {
        if (CanSub(subVal))
        {
            int newVal = Mathf.Max(Val - subVal, 0);
            Set(newVal);
        }
    }
}
