/*
 * Selected skin id, saved to local storage only when the value changes.
 */
using UnityEngine;

public class ItemSkinId : Item {
	public ItemSkinId(int skinId) {
		mVal = skinId;
	}
	
	public override int Val {
		get {
			return base.Val;
		}
		set {
			if (mVal != value) {
				base.Val = value;
				LocalPrefab.SetInt(LocalPrefab.Key.SkinId, mVal);
			}
		}
	}
}
