/*
 * Holds one global flag; when it is set, LogMgr drops Trace-level messages.
 */
using UnityEngine;

public class ConfigMgr : Singleton<ConfigMgr>  {
    public bool mIsPublic = false;
}
