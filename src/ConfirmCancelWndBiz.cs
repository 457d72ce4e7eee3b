/*
 * Holds the data a confirm/cancel window is opened with: its type, title, content and the confirm
 * and cancel callbacks, all set once by the constructor.
 */
using UnityEngine;
using System;

public class ConfirmCancelWndBiz : WindowBiz
{
    public ConfirmCancelWndType wndType;
    public string title;
    public string content;
    public Action onConfirm;
    public Action onCancel;
    public ConfirmCancelWndBiz(ConfirmCancelWndType type, string title, string content, Action onConfirm, Action onCancel)
    {
        this.title = title;
        this.content = content;
        this.onConfirm = onConfirm;
        this.onCancel = onCancel;
        this.wndType = type;
    }
}
