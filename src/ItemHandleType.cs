/*
 * Handle type value that saves to local storage on change; construction loads without saving.
 */
using UnityEngine;

public class ItemHandleType : Item {
	public ItemHandleType(int handleType) {
		mVal = handleType;
	}

	public override int Val {
		get {
			return base.Val;
		}
		set {
			if (mVal != value) {
				base.Val = value;
				LocalPrefab.SetInt(LocalPrefab.Key.HandleType, mVal);
            }
		}
	}
}
