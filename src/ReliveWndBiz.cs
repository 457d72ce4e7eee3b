/*
 * Carries the die and relive callbacks a relive window is opened with.
 */
using UnityEngine;
using System;

public class ReliveWndBiz : WindowBiz
{
    public Action mOnDie;
    public Action mOnRelive;
    public ReliveWndBiz(Action onDie, Action onRelive)
    {
        mOnDie = onDie;
        mOnRelive = onRelive;
    }
}
