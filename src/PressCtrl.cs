/*
 * Turns a UI image into a hold-to-repeat button. Pressing sets a held flag and calls
 * mOnPointerDown, and Update calls it again every frame while the flag stays set. Releasing, or
 * leaving the image while held, clears the flag and calls mOnPointerUp once. OnWndOpen resets the
 * flag and caches the Image, so it must run before SetInteratable.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;

public class PressCtrl : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
    public Sprite mImgActive;
    public Sprite mImgInActive;
    public Action mOnPointerDown;
    public Action mOnPointerUp;

    private Image mImg;
    private bool mIsDown;

    public void OnWndOpen()
    {
        mIsDown = false;
        mImg = GetComponent<Image>();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        mIsDown = true;
        if (mOnPointerDown != null)
        {
            mOnPointerDown();
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        mIsDown = false;
        if (mOnPointerUp != null)
        {
            mOnPointerUp();
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // Without this check, moving over and out of the image with no press would send an extra
        // release.
        if (!mIsDown)
        {
            return;
        }
        mIsDown = false;
        if (mOnPointerUp != null)
        {
            mOnPointerUp();
        }
    }

    public void SetInteratable(bool interatable)
    {
        if (interatable)
        {
            // Only the sprite changes; presses still trigger the callbacks.
            mImg.sprite = mImgActive;
        }
        else
        {
            mImg.sprite = mImgInActive;
        }
    }

    void Update()
    {
        if (mIsDown)
        {
            if (mOnPointerDown != null)
            {
                mOnPointerDown();
            }
        }
    }
}
