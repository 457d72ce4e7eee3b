/*
 * Shows floating text tips taken from a pool, each moving from a start point to an end point. The
 * window closes itself when the last running tip ends, and tips still running at close are
 * returned to the pool.
 */
using UnityEngine;
using System.Collections.Generic;
public class TipsWnd : WindowBase
{
    public TipItemCtrl tipItemPrefab;
    List<TipItemCtrl> itemsInWork = new List<TipItemCtrl>();

    Vector3 START_POS;
    Vector3 END_POS;

    public override void OnWndOpen(WindowBiz biz)
    {

        // The default points are window-local offsets, 200 units apart vertically, turned into
        // world positions through this transform.
        START_POS = this.transform.TransformPoint(Vector3.zero);
        END_POS = this.transform.TransformPoint(new Vector3(0, 200, 0));

        base.OnWndOpen(biz);
        TipsWndBiz castedBiz = biz as TipsWndBiz;
        if (castedBiz.positionRequire)
        {
            AddOneTip(castedBiz.content, castedBiz.startPos, castedBiz.endPos);
        }
        else
        {
            AddOneTip(castedBiz.content);
        }
    }
    public override void OnWndClose()
    {
        for (int i = 0; i < itemsInWork.Count; i++)
        {
            GameObjectPool<TipItemCtrl>.Recycle(itemsInWork[i]);
        }

        itemsInWork.Clear();
        base.OnWndClose();
    }
    public void AddOneTip(string content)
    {
        AddOneTip(content, START_POS, END_POS);
    }
    public void AddOneTip(string content, Vector3 startPos, Vector3 endPos)
    {
        TipItemCtrl tipItem = GameObjectPool<TipItemCtrl>.Get(this.tipItemPrefab);

        tipItem.transform.SetParent(this.transform, false);
        tipItem.gameObject.SetActive(true);
        // As the last sibling the tip draws on top, so a newer tip overlaps older ones.
        tipItem.transform.SetAsLastSibling(); //前置重叠靠前

        tipItem.Init(content, OnItemCtrlEnd, startPos, endPos);
        itemsInWork.Add(tipItem);
    }
    private void OnItemCtrlEnd(TipItemCtrl ctrl)
    {
        GameObjectPool<TipItemCtrl>.Recycle(ctrl);
        itemsInWork.Remove(ctrl);
        // Closing when the list is empty ends the window once every tip has finished, and
        // OnWndClose then has nothing left to recycle.
        if (itemsInWork.Count == 0)
        {
            UIWindowMgr.CloseWnd<TipsWnd>();
        }
    }
}
