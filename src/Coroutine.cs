/*
 * Runs a routine on a MonoBehaviour (GameRoot's Schedule when none is given) and calls onFinish
 * when it ends. A routine dispatched under a name can be stopped, suspended at its next step and
 * resumed by that name; a new dispatch under a running name stops the old one. An unknown or null
 * name does nothing. Unity's own type is UnityEngine.Coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Coroutine
{
    private static Dictionary<string, Coroutine> mRunning = new Dictionary<string, Coroutine>();

    private string mName;
    private MonoBehaviour mOwner;
    private UnityEngine.Coroutine mHandle;
    private bool mIsStopped;
    private bool mIsSuspended;

    public static void DispatchService(IEnumerator routine, MonoBehaviour owner, Action onFinish, string name)
    {
        if (owner == null)
        {
            owner = GameRoot.RootGameObject.GetComponent<Schedule>();
        }

        StopCoroutine(name);

        Coroutine co = new Coroutine();
        co.mName = name;
        co.mOwner = owner;
        if (!string.IsNullOrEmpty(name))
        {
            mRunning.Add(name, co);
        }
        // StartCoroutine runs the routine up to its first yield before it returns.
        co.mHandle = owner.StartCoroutine(co.Run(routine, onFinish));
    }

    public static void StopCoroutine(string name)
    {
        Coroutine co = Find(name);
        if (co == null)
        {
            return;
        }

        mRunning.Remove(name);
        co.mIsStopped = true;
        if (co.mHandle != null && co.mOwner != null)
        {
            co.mOwner.StopCoroutine(co.mHandle);
        }
    }

    public static void SuspendCoroutine(string name)
    {
        Coroutine co = Find(name);
        if (co != null)
        {
            co.mIsSuspended = true;
        }
    }

    public static void ResumeCoroutine(string name)
    {
        Coroutine co = Find(name);
        if (co != null)
        {
            co.mIsSuspended = false;
        }
    }

    private static Coroutine Find(string name)
    {
        Coroutine co;
        if (string.IsNullOrEmpty(name) || !mRunning.TryGetValue(name, out co))
        {
            return null;
        }
        return co;
    }

    private IEnumerator Run(IEnumerator routine, Action onFinish)
    {
        while (!mIsStopped)
        {
            if (mIsSuspended)
            {
                yield return null;
                continue;
            }

            bool hasNext = routine.MoveNext();
            // The routine may have been stopped during this step, even by itself.
            if (mIsStopped)
            {
                yield break;
            }
            if (!hasNext)
            {
                if (Find(mName) == this)
                {
                    mRunning.Remove(mName);
                }
                if (onFinish != null)
                {
                    onFinish();
                }
                yield break;
            }
            yield return routine.Current;
        }
    }
}
