/// <summary>
/// Event types fired through EventMgr; handlers are registered per owner and type.
/// </summary>
public enum EventMgrEventType
{
    EVENT_VIDEO_AD_CLOSE,
    EVENT_INSTL_AD_CLOSE,
}
