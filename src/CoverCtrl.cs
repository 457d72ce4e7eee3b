/*
 * Animates a cover tip by cycling four strings, one per second, for as long as the window is open.
 * OnWndOpen starts the loop under the name "Co_ShowCoverTips", and OnWndClose stops it by that
 * same name.
 */
using System.Collections;
using UnityEngine.UI;
using UnityEngine;

public class CoverCtrl : MonoBehaviour {
    public Text mTxtTips;
    private string[] mTips = new string[] {
      "正在初始化内购......",
      "正在初始化内购.....",
      "正在初始化内购....",
      "正在初始化内购...",
    };
    private int mIndex;

    public void OnWndOpen()
    {
        Coroutine.DispatchService(Co_ShowCoverTips(), null, null, "Co_ShowCoverTips");
    }

    public void OnWndClose()
    {
        Coroutine.StopCoroutine("Co_ShowCoverTips");
    }

    IEnumerator Co_ShowCoverTips()
    {
        while (true)
        {
            mTxtTips.text = mTips[mIndex];
            // Wraps 3 back to 0, so the index stays in range and the text keeps cycling.
            mIndex = (mIndex + 1) % mTips.Length;
            yield return new WaitForSeconds(1f);
        }
    }
}
