/*
 * Steps the sound level through as many levels as there are sprites, showing the matching sprite
 * and saving the level back.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundButtonCtrl : MonoBehaviour
{
    public Sprite[] mSounds;
    public Image mImgSound;

    public void OnWndOpen ()
    {
        mImgSound.sprite = mSounds[Singleton<ME>.instance.mItemSoundLevel.Val];
    }

    public void OnBtn_Click()
    {
        Singleton<SoundMgr>.instance.PlayAudio("btn_click", false, true);
        int soundLevel = Singleton<ME>.instance.mItemSoundLevel.Val;
        soundLevel = (soundLevel + 1) % mSounds.Length;
        mImgSound.sprite = mSounds[soundLevel];
        // Volume is the level divided by the sprite count: with 4 sprites, levels 0 to 3 give 0,
        // 0.25, 0.5 and 0.75.
        Singleton<SoundMgr>.instance.AudioVolume = (float)soundLevel / mSounds.Length;
        Singleton<ME>.instance.mItemSoundLevel.Val = soundLevel;
    }
}
