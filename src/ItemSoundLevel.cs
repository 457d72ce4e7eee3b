/*
 * Sound level saved on change; ME divides it by 4 to set audio volume.
 */
using UnityEngine;

public class ItemSoundLevel : Item {
	public ItemSoundLevel(int level) {
		mVal = level;
	}
	
	public override int Val {
		get {
			return base.Val;
		}
		set {
			if (mVal != value) {
				base.Val = value;
				LocalPrefab.SetInt(LocalPrefab.Key.SoundLevel, mVal);
			}
		}
	}
}
