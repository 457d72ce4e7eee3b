/*
 * A help window. Every open scrolls its content back to the top, and the close button plays a
 * click and closes the window.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 操作指引
/// </summary>
public class GuideWnd : WindowBase
{
    public ScrollRect mScrollRect;

    public override void OnWndOpen(WindowBiz biz)
    {
        base.OnWndOpen(biz);
        // A value of 1 is the top of a ScrollRect's vertical range.
        this.mScrollRect.verticalNormalizedPosition = 1f;
    }

    public override void OnWndClose()
    {
        base.OnWndClose();
    }

    public void OnBtn_Close()
    {
        Singleton<SoundMgr>.instance.PlayAudio("btn_click", false, true);
        // Closes with the same false argument used by the other windows' close calls.
        UIWindowMgr.CloseWnd<GuideWnd>(false);
    }
}
