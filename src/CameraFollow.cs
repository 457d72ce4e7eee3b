/*
 * Each frame, moves this object onto the living player's world position while keeping its own z.
 * It also places the sound manager's audio source at the same x and y with z zero.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour 
{
    Transform mCacheTrans;
    ActorSword mPlayer;
    void Awake()
    {
        mCacheTrans = transform;
    }

    void Update()
    {
        // Read again every frame, so a new player object is followed without any extra wiring.
        mPlayer = Singleton<CombatMgr>.instance.mActorSword;
        if (mPlayer != null && mCacheTrans != null && mPlayer.IsAlive)
        {
            Vector3 temp = mPlayer.GetWorldPosition();
            temp.z = mCacheTrans.position.z;
            mCacheTrans.position = temp;
            temp.z = 0;
            Singleton<SoundMgr>.instance.mAudioSource.transform.localPosition = temp;
        }
    }
}
