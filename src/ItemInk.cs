/*
 * Ink count that persists each change to local storage; the constructor sets the stored value
 * without saving or firing callbacks.
 */
using UnityEngine;

public class ItemInk : Item {

    public ItemInk(int inkNum)
    {
        mVal = inkNum;
    }

    public override int Val
    {
        get
        {
            return base.Val;
        }
        set
        {
            if (base.Val != value)
            {
                base.Val = value;
                LocalPrefab.SetInt(LocalPrefab.Key.InkNum, base.Val);
            }
        }
    }
}
