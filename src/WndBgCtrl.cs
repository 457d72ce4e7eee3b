/*
 * Forwards a click on the window background to onBackgroundClick, and ignores the click when no
 * handler is set.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class WndBgCtrl : MonoBehaviour, IPointerClickHandler
{
    public Action onBackgroundClick;
    public void OnPointerClick(PointerEventData data)
    {
        if (onBackgroundClick != null)
        {
            onBackgroundClick();
        }
    }
}
