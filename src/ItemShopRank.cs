/*
 * Shop rank value persisted to local storage on change; ME halves it over time and maps it to a
 * rank type for package choice.
 */
using UnityEngine;

public class ItemShopRank : Item {

    public ItemShopRank(int shopRank)
    {
        mVal = shopRank;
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
                LocalPrefab.SetInt(LocalPrefab.Key.ShopRank, base.Val);
            }
        }
    }
}
