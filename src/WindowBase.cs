/*
 * Base class for screens. OnWndOpen activates the object, stores the biz and hooks
 * OnBackgroundClick to a child WndBgCtrl if one exists, and OnWndClose reverses each step.
 * Subclasses call the base in their own overrides and may override OnBackgroundClick, which does
 * nothing here.
 */
using UnityEngine;

[RequireComponent(typeof(UIWindowInfo))]
public class WindowBase : MonoBehaviour
{

    //窗口逻辑信息
    WindowBiz biz;

    //是否已经打开
    bool isOpen = false;
    public bool IsOpen
    {
        get
        {
            return isOpen;
        }
    }

    //背景按钮控制(只允许同时开启一个窗口)
    WndBgCtrl wndBgCtrl;

    //显示窗口
    public virtual void OnWndOpen(WindowBiz biz)
    {
        this.gameObject.SetActive(true);
        isOpen = true;
        this.biz = biz;

        //窗口打开添加背景触发方法[只有存在背景按钮的窗口才允许多窗口开启]
        this.wndBgCtrl = this.transform.GetComponentInChildren<WndBgCtrl>();
        if (this.wndBgCtrl != null)
        {
            // An open window may be opened again: the handler is added once.
            this.wndBgCtrl.onBackgroundClick -= OnBackgroundClick;
            this.wndBgCtrl.onBackgroundClick += OnBackgroundClick;
        }
    }

    //隐藏窗口
    public virtual void OnWndClose()
    {
        //加强调用通用性（有些窗口不需要重现数据的）
        if (biz != null)
        {
            biz = null;
        }

        this.gameObject.SetActive(false);
        isOpen = false;

        //窗口关闭移除背景按钮触发方法
        if (this.wndBgCtrl != null)
        {
            // Removing the handler on close keeps repeated open and close cycles from adding it
            // twice.
            this.wndBgCtrl.onBackgroundClick -= OnBackgroundClick;
        }
    }

    //背景按钮触发方法
    public virtual void OnBackgroundClick()
    {
    }
}
