/*
 * Runs an on-screen joystick. Dragging moves a handle inside this rect, capped at a maximum
 * distance from its rest position, and releasing or closing the window snaps it back. Each frame,
 * when the handle sits farther than the minimum radius from rest, its direction is passed to the
 * combat manager's sword actor as movement; the Item mode does nothing. OnWndOpen must run first
 * because it caches the RectTransform used to convert touches.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DragHandleCtrl : WndCtrl, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public RectTransform mRectHandle;
    public Vector2 mInitHandlePos; // 手柄初始位置
    public float mDragMinRadius;
    public float mDragMaxRadius;
    public CtrlActor mCtrlActor;

    RectTransform mTrans;

    public override void OnWndOpen()
    {
        mTrans = GetComponent<RectTransform>();
        mRectHandle.anchoredPosition = mInitHandlePos;
    }

    public override void OnWndClose()
    {
        mRectHandle.anchoredPosition = mInitHandlePos;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector2 touchPos;
        // Converts the screen touch into this rect's local space, the same space as the handle's
        // anchoredPosition.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(mTrans, eventData.position, eventData.pressEventCamera, out touchPos);
        float radis = Vector2.Distance(touchPos, mInitHandlePos);
        Vector2 dir = (touchPos - mInitHandlePos).normalized;
        // Example: with a max radius of 100, a touch 150 units right of rest puts the handle at
        // rest plus (100, 0).
        if (radis > mDragMaxRadius)
        {
            touchPos = mInitHandlePos + dir * mDragMaxRadius;
        }
        mRectHandle.anchoredPosition = touchPos;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        mRectHandle.anchoredPosition = mInitHandlePos;
    }

    void Update()
    {
        Vector2 pos = mRectHandle.anchoredPosition;
        float radis = Vector2.Distance(pos, mInitHandlePos);
        switch (mCtrlActor)
        {
            case CtrlActor.Sword:
                {
                    // The minimum radius acts as a dead zone, so small offsets don't move the
                    // actor.
                    if (radis > mDragMinRadius)
                    {
                        Vector2 dir = (pos - mInitHandlePos).normalized;
                        Singleton<CombatMgr>.instance.mActorSword.AddMove(dir);
                    }
                }
                break;
            case CtrlActor.Item:
                break;
        }
    }
}
