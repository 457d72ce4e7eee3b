/*
 * Integer value holder that invokes mOnValChange with old and new values only on change.
 */
using UnityEngine;
using System;

public class Item {
	protected int mVal;
	public Action<int, int> mOnValChange;

	public virtual int Val {
		get { return mVal; }
		set {
			if (value != mVal) { int oldVal = mVal; mVal = value; if (mOnValChange != null) { mOnValChange(oldVal, mVal); } }
		}
	}
}
