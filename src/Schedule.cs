/*
 * A single component passes each frame's delta time to every callback added through
 * RegisterUpdate, quits the app when Escape is held, and sets time scale back to 1 when a mobile
 * app resumes.
 */
using UnityEngine;
using System;

public class Schedule : MonoBehaviour {
	/// <summary>
	/// Static, so callbacks registered through any instance share one list.
	/// </summary>
	private static Action<float> mUpdateAction;

	public void RegisterUpdate(Action<float> action) {
		mUpdateAction += action;
	}

    private void Update() {
        if (null != mUpdateAction) {
            mUpdateAction(Time.deltaTime);
        }

        if (Input.GetKey(KeyCode.Escape)) {
            Application.Quit();
        }
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        if (Game.InAndroidRuntimeOnly() || Game.InIOSRuntimeOnly()) {
			if (!pauseStatus) {                
                Time.timeScale = 1;
            }
            else {
            }
        }

        Debug.Log("OnApplicationPause");
    }

    private void OnApplicationQuit() {
        Debug.Log("OnApplicationQuit");
    }
}
