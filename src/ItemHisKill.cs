/*
 * Historical kill count mirrored into a bound user record, which is saved on every change.
 */
using UnityEngine;

public class ItemHisKill : Item {
    CsvUserData mBindUserData;

    public ItemHisKill()
    {
        mVal = 0;
    }

    public override int Val
    {
        get
        {
            return base.Val;
        }
        set
        {
            if (mVal != value)
            {
                base.Val = value;
                mBindUserData.kill_num = mVal;
                LocalPrefab.SaveUserData(mBindUserData);
            }
        }
    }

    /// <summary>
    /// Must run before any other Val change, since the setter writes into the bound record; an
    /// unchanged kill_num saves nothing.
    /// </summary>
    public void BindUserData(CsvUserData csvUserData)
    {
        mBindUserData = csvUserData;
        Val = mBindUserData.kill_num;
    }
}
