/*
 * Keeps one instance per window class in a static cache keyed by the class name, and parents each
 * window under one of three layers of a persistent UI root. Init must run first: it instantiates
 * the UIRoot prefab, keeps it across scene loads and finds the normal, pop-up and modal layer
 * transforms. OpenWnd reuses a cached instance or loads and places a new one, then brings it to
 * the front and passes it the business data. CloseWnd and CloseAllWnd close windows and, when
 * asked, destroy them and drop them from the cache. The confirm and tips helpers build their data
 * objects and go through OpenWnd.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// UI窗口管理器
/// </summary>
public class UIWindowMgr
{
    /// <summary>
    /// 窗口父类transform
    /// </summary>
    static Transform mTransNormal;
    /// <summary>
    /// 弹出窗口父类transform
    /// </summary>
    static Transform mTransPopUp;
    /// <summary>
    /// 模态窗口父类transform
    /// </summary>
    static Transform mTransModel;
    /// <summary>
    /// Root canvas; ToUGUIPos reads its camera and depth.
    /// </summary>
    static Canvas mCanvas;
    /// <summary>
    /// 窗口集合
    /// </summary>
    static Dictionary<string, WindowBase> wndDict = new Dictionary<string, WindowBase>();

    /// <summary>
    /// Same key that OpenWnd&lt;TipsWnd&gt; stores under, so ShowTips can find the tips window
    /// directly.
    /// </summary>
    static string TIPS_WND_NAME = typeof(TipsWnd).Name;

    /// <summary>
    /// 初始化窗口管理器
    /// </summary>
    public static void Init()
    {
        GameObject templeteGo = ResourceMgr.LoadWndPrefab("UIRoot");
        GameObject go = Object.Instantiate(templeteGo);
        go.name = "UIRoot";
        mCanvas = go.GetComponent<Canvas>();
        //保证UIRoot不会被销毁,只会在游戏退出的时候销毁
        Object.DontDestroyOnLoad(go);
        mTransNormal = go.transform.Find("WndRootNormal");
        mTransPopUp = go.transform.Find("WndPopUp");
        mTransModel = go.transform.Find("WndRootModel");
        // A missing layer is only logged; windows of that layer are then parented to null, which
        // puts them at the scene root.
        if (mTransNormal == null)
        {
            LogMgr.Log(ClientLogType.Error, "mTransNormal is null");
        }

        if (mTransPopUp == null)
        {
            LogMgr.Log(ClientLogType.Error, "mTransPopUp is null");
        }

        if (mTransModel == null)
        {
            LogMgr.Log(ClientLogType.Error, "mTransModel is null");
        }

    }

    /// <summary>
    /// 打开窗口
    /// </summary>
    /// <typeparam name="T">窗口脚本类型</typeparam>
    /// <param name="biz">窗口业务实体</param>
    public static void OpenWnd<T>(WindowBiz biz = null) where T : WindowBase
    {
        string wndName = typeof(T).Name;
        WindowBase wnd;
        // A cached window, open or closed, is reused: it is moved to the front of its layer and
        // given the new biz.
        bool result = wndDict.TryGetValue(wndName, out wnd);
        if (result)
        {
            wnd.transform.SetAsLastSibling();
            wnd.OnWndOpen(biz);
            return;
        }

        GameObject wndPrefab = ResourceMgr.LoadWndPrefab(wndName);
        GameObject wndGo = Object.Instantiate(wndPrefab);
        wndGo.name = wndName;
        T newWnd = wndGo.GetComponent<T>();
        wnd = newWnd;

        WindowType wndType = WindowType.Normal;

        // A window without UIWindowInfo is logged and placed on the Normal layer.
        UIWindowInfo windowInfo = wndGo.GetComponent<UIWindowInfo>();
        if (windowInfo == null)
        {
            LogMgr.Log(ClientLogType.Error, "窗口{0}没有UIWindowInfo组件", wndName);
        }
        else
        {
            wndType = windowInfo.wndType;
        }
        

        if (wndType == WindowType.Model)
        {
            SetParent(wnd.transform, mTransModel);
        }
        else if (wndType == WindowType.PopUp)
        {
            SetParent(wnd.transform, mTransPopUp);
        }
        else
        {
            SetParent(wnd.transform, mTransNormal);
        }

        //添加进字典
        wndDict.Add(wndName, wnd);
        // The last sibling draws on top within its layer.
        wnd.transform.SetAsLastSibling();
        wnd.OnWndOpen(biz);
    }

    /// <summary>
    /// 关闭窗口
    /// </summary>
    /// <typeparam name="T">窗口脚本类型</typeparam>
    /// <param name="destroy">是否销毁</param>
    public static void CloseWnd<T>(bool destroy = false) where T : WindowBase
    {
        string wndName = typeof(T).Name;
        WindowBase wnd;
        bool result = wndDict.TryGetValue(wndName, out wnd);
        if (result == false)
        {
            LogMgr.Log(ClientLogType.Error, "[UIWindowMgr.cs]CloseWnd(), 窗口不存在 name = {0}", wndName);
            return;
        }

        // Without destroy the instance stays cached, so IsWndOpen then depends on its IsOpen and
        // the next OpenWnd reuses it.
        wnd.OnWndClose();

        if (destroy)
        {
            // Removing the key makes the next OpenWnd load the prefab again.
            wndDict.Remove(wndName);
            Object.Destroy(wnd.gameObject);
            Resources.UnloadUnusedAssets();
        }
    }

    /// <summary>
    /// 判断窗口是否开启
    /// </summary>
    public static bool IsWndOpen<T>() where T : WindowBase
    {
        string wndName = typeof(T).Name;
        WindowBase wnd;
        bool result = wndDict.TryGetValue(wndName, out wnd);
        if (result == false)
        {
            return false;
        }

        return wnd.IsOpen;
    }

    /// <summary>
    /// 关闭所有窗口
    /// </summary>
    /// <param name="destroy">是否销毁</param>
    public static void CloseAllWnd(bool destroy = false)
    {
        // Copies the cached windows so the dictionary is not enumerated while windows close or are
        // destroyed.
        List<WindowBase> wndList = new List<WindowBase>();
        foreach (WindowBase wnd in wndDict.Values)
        {
            wndList.Add(wnd);
        }

        for (int i = 0; i < wndList.Count; i++)
        {
            // Only open windows get OnWndClose, but the destroy pass below destroys every cached
            // window, open or not.
            if (wndList[i].IsOpen)
            {
                wndList[i].OnWndClose();
            }
            
        }

        if (destroy)
        {
            int listCount = wndList.Count;
            for (int i = 0; i < listCount; i++)
            {
                Object.Destroy(wndList[i].gameObject);
            }

            wndDict.Clear();
            Resources.UnloadUnusedAssets();
            
        }
        
    }

    /// <summary>
    /// 设置窗口父类
    /// </summary>
    /// <param name="child">窗口transform</param>
    /// <param name="parent">父类transform</param>
    public static void SetParent(Transform child, Transform parent)
    {
        // Passing false keeps the child's local position, rotation and scale, placing it relative
        // to the new layer instead of preserving its world position.
        child.SetParent(parent, false);
    }

    /// <summary>
    /// 打开确认取消窗口
    /// </summary>
    /// <param name="type">窗口类型</param>
    /// <param name="title">窗口标题</param>
    /// <param name="content">窗口内容</param>
    /// <param name="onConfirm">点击确认回调</param>
    /// <param name="onCancel">点击取消回调</param>
    public static void OpenConfirmCancelWnd(ConfirmCancelWndType type, string title, string content, System.Action onConfirm = null, System.Action onCancel = null)
    {
        ConfirmCancelWndBiz wndBiz = new ConfirmCancelWndBiz(type, title, content, onConfirm, onCancel);
        OpenWnd<ConfirmCancelWnd>(wndBiz);
    }

    /// <summary>
    /// 显示提示
    /// </summary>
    /// <param name="content">提示内容</param>
    public static void ShowTips(string content)
    {
        // A missing or closed tips window is opened with this first tip; an open one is brought to
        // the front and gets the tip appended.
        if (!wndDict.ContainsKey(TIPS_WND_NAME) || !wndDict[TIPS_WND_NAME].IsOpen)
        {
            TipsWndBiz wndBiz = new TipsWndBiz(content);
            OpenWnd<TipsWnd>(wndBiz);
        }
        else
        {
            wndDict[TIPS_WND_NAME].transform.SetAsLastSibling();
            (wndDict[TIPS_WND_NAME] as TipsWnd).AddOneTip(content);
        }
    }

    /// <summary>
    /// 显示提示
    /// </summary>
    /// <param name="content">提示内容</param>
    /// <param name="startPos">开始位置</param>
    /// <param name="endPos">结束位置</param>
    public static void ShowTips(string content, Vector3 startPos, Vector3 endPos)
    {
        if (!wndDict.ContainsKey(TIPS_WND_NAME) || !wndDict[TIPS_WND_NAME].IsOpen)
        {
            TipsWndBiz wndBiz = new TipsWndBiz(content, startPos, endPos);
            OpenWnd<TipsWnd>(wndBiz);
        }
        else
        {
            wndDict[TIPS_WND_NAME].transform.SetAsLastSibling();
            (wndDict[TIPS_WND_NAME] as TipsWnd).AddOneTip(content, startPos, endPos);
        }
    }

    public static Vector3 ToUGUIPos(Vector3 pos)
    {
        // Maps a world point through the main camera to screen space, then back to world space
        // through the canvas camera, taking z from the canvas RectTransform. It needs Init,
        // Camera.main and a canvas worldCamera.
        var screenPos = Camera.main.WorldToScreenPoint(pos);
        var v2 = mCanvas.worldCamera.ScreenToWorldPoint(screenPos);
        return new Vector3(v2.x, v2.y, mCanvas.GetComponent<RectTransform>().anchoredPosition3D.z);
    }
}
