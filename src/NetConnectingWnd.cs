/*
 * Shows a rotating tip from its NetConnectingBiz, changing once per second in a coroutine named
 * "Co_NetConnecting". The coroutine starts on open and is stopped by that name on close.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 连线界面
/// </summary>
public class NetConnectingWnd : WindowBase
{
    public Text mTxtTips;

    NetConnectingBiz mBiz;

    int mIndex;

    public override void OnWndOpen(WindowBiz biz)
    {
        base.OnWndOpen(biz);
        // The index is reset so that every open starts from the first tip.
        this.mIndex = 0;
        this.mBiz = biz as NetConnectingBiz;
        
        Coroutine.DispatchService(this.Co_NetConnecting(), null, null, "Co_NetConnecting");
    }

    public override void OnWndClose()
    {
        Coroutine.StopCoroutine("Co_NetConnecting");
        base.OnWndClose();
    }

    IEnumerator Co_NetConnecting()
    {
        while (true)
        {
            this.mTxtTips.text = this.mBiz.mTips[this.mIndex];
            // The index wraps, so with 4 tips it runs 0, 1, 2, 3, 0 and so on. The list needs at
            // least one tip.
            this.mIndex = (this.mIndex + 1) % this.mBiz.mTips.Count;
            yield return new WaitForSeconds(1f);
        }
    }
}
