/*
 * Formats a message with a local timestamp and its level, as "[time] Error: text", then routes
 * Warning to LogWarning, Error and Exception to LogError, and every other level to Log.
 */
using UnityEngine;
using System;

public class LogMgr {
    public static void Log(ClientLogType logType, string format, params object[] args) {
        // Trace is dropped when ConfigMgr.mIsPublic is set.
        if (Singleton<ConfigMgr>.instance.mIsPublic && logType == ClientLogType.Trace) {
            return;
        }

        string content = string.Format(format, args);
        
        string msg = string.Format("[{0}] {1}: {2}", DateTime.Now, logType, content);
        
        if (logType == ClientLogType.Warning) {
        	Debug.LogWarning(msg);
        }
        else if (logType == ClientLogType.Error || logType == ClientLogType.Exception) {
        	Debug.LogError(msg);
        }
        else {
        	Debug.Log(msg);
        }
    }
}
