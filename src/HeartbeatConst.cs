/*
 * Heartbeat intervals in seconds for joystick control and user record updates.
 */
using UnityEngine;

public class HeartbeatConst
{
	//摇杆操控心跳频率(单位：秒)
	public const float HEARTBEAT_TACTICS = 0.3f;

    //user_record表心跳频率(单位：秒)
    public const float HEARTBEAT_USER_RECORD = 1f;
}
