/*
 * Wraps the AudioSource and Transform on the same GameObject so callers can place, start, poll,
 * re-volume and destroy one sound. Awake caches both components, so every other method needs Awake
 * to have run first.
 */
using UnityEngine;

public class SoundEffect : MonoBehaviour
{
    private AudioSource mAudio;
    private Transform mCacheTrans;

    void Awake()
    {
        mAudio = this.GetComponent<AudioSource>();
        mCacheTrans = this.transform;
    }

    public void Play()
    {
        mAudio.Play();
    }

    public bool IsEnd()
    {
        return !mAudio.isPlaying;
    }

    public void SetPos(Vector2 pos)
    {
        mCacheTrans.localPosition = pos;
    }

    public void DestroyGo()
    {
        GameObject.Destroy(this.gameObject);
    }
    public void SetVolumn(float volumn)
    {
        mAudio.volume = volumn;
    }
}
