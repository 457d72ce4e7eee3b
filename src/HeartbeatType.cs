/// <summary>
/// Keys for Heartbeat's intervals and actions: UserRecord and Tactics.
/// </summary>
public enum HeartbeatType
{
    UserRecord,
    Tactics,
}
