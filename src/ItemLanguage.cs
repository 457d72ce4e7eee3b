/*
 * Language setting saved to local storage whenever it changes; construction skips saving and
 * callbacks.
 */
using UnityEngine;

public class ItemLanguage : Item {
	public ItemLanguage(int language) {
		mVal = language;
	}
	
	public override int Val {
		get {
			return base.Val;
		}
		set {
			if (mVal != value) {
				base.Val = value;
				LocalPrefab.SetInt(LocalPrefab.Key.Language, mVal);
			}
		}
	}
}
