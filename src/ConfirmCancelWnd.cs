/*
 * A reusable dialog. On open it reads its title, content and two optional callbacks from a
 * ConfirmCancelWndBiz, and shows the confirm button, the cancel button or both, depending on the
 * window type. Each button plays a click, runs its stored callback if one was given, then closes
 * the window. Closing clears the texts and drops both callbacks.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 类似对话框的确认取消窗口
/// </summary>
public class ConfirmCancelWnd : WindowBase
{
    public Text txtTitle;
    public Text txtContent;
    public Button btnConfirm;
    public Button btnCancel;

    Action onConfirm;
    Action onCancel;

    public override void OnWndOpen(WindowBiz biz)
    {
        base.OnWndOpen(biz);
        // The biz must be a ConfirmCancelWndBiz; with any other type the cast yields null and the
        // next line throws.
        ConfirmCancelWndBiz cbiz = biz as ConfirmCancelWndBiz;
        this.txtTitle.text = cbiz.title;
        this.txtContent.text = cbiz.content;
        this.onConfirm = cbiz.onConfirm;
        this.onCancel = cbiz.onCancel;

        // Both buttons are hidden first. OnlyCancel then shows cancel, OnlyConfirm shows confirm,
        // and any other type shows both.
        this.btnConfirm.gameObject.SetActive(false);
        this.btnCancel.gameObject.SetActive(false);
        if (cbiz.wndType == ConfirmCancelWndType.OnlyCancel)
        {
            this.btnCancel.gameObject.SetActive(true);
        }
        else if (cbiz.wndType == ConfirmCancelWndType.OnlyConfirm)
        {
            this.btnConfirm.gameObject.SetActive(true);
        }else
        {
            this.btnCancel.gameObject.SetActive(true);
            this.btnConfirm.gameObject.SetActive(true);
        }
    }

    public override void OnWndClose()
    {
        this.txtTitle.text = string.Empty;
        this.txtContent.text = string.Empty;
        // The callbacks are dropped so that a later open cannot run the previous dialog's actions.
        this.onConfirm = null;
        this.onCancel = null;
        base.OnWndClose();
    }

    public void OnBtn_Confirm()
    {
        Singleton<SoundMgr>.instance.PlayAudio("btn_click", false, true);
        if(this.onConfirm != null)
        {
            // The callback runs before this window closes.
            this.onConfirm();
        }
        UIWindowMgr.CloseWnd<ConfirmCancelWnd>(false);
    }

    public void OnBtn_Cancel()
    {
        Singleton<SoundMgr>.instance.PlayAudio("btn_click", false, true);
        if(this.onCancel != null)
        {
            this.onCancel();
        }
        UIWindowMgr.CloseWnd<ConfirmCancelWnd>(false);
    }
}
