/// <summary>
/// Log levels passed to LogMgr.Log, from Trace (0) to Exception (3).
/// </summary>
public enum ClientLogType
{
    Trace,
    Warning,
    Error,
    Exception,
}
