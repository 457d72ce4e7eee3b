/*
 * Carries the list of tip strings a net-connecting window is opened with.
 */
using System.Collections.Generic;
using UnityEngine;

public class NetConnectingBiz : WindowBiz
{
    public List<string> mTips;

    public NetConnectingBiz(List<string> tips)
    {
        this.mTips = tips;
    }
}
