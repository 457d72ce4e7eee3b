/*
 * Current shop package id, saved to local storage on each change; ME picks a new package when it
 * is 0.
 */
using UnityEngine;

public class ItemPackageId : Item {
    public ItemPackageId(int itemPackageId) {
        mVal = itemPackageId;
    }

    public override int Val {
        get {
            return base.Val;
        }
        set {
            if (base.Val != value) {
                base.Val = value;
                LocalPrefab.SetInt(LocalPrefab.Key.ShopPackageId, base.Val);
            }
        }
    }
}
