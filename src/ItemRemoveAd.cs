/*
 * Remove-ad value, saved to local storage when it changes; the constructor writes nothing back.
 */
using UnityEngine;

public class ItemRemoveAd : Item {
	public ItemRemoveAd(int removeAd) {
		mVal = removeAd;
	}
	
	public override int Val {
		get {
			return base.Val;
		}
		set {
			if (mVal != value) {
				base.Val = value;
				LocalPrefab.SetInt(LocalPrefab.Key.RemoveAd, mVal);
			}
		}
	}
}
