/*
 * Owns two persistent AudioSources, one for looping music and one for effects, with an
 * AudioListener attached to the effect object. Volumes are clamped to 0..0.94, and IsCloseEffect
 * mutes both sources. Init must run before any other member, because every method uses the
 * sources.
 */
using UnityEngine;

public class SoundMgr : Singleton<SoundMgr> {
	private AudioSource mMusicSource;
	public AudioSource mAudioSource;
	
	private bool mIsCloseEffect = false;

	private float MIN_VALUE = 0;
	/// <summary>
	/// Volume ceiling: setting 1.5 stores 0.94, and setting -0.2 stores 0.
	/// </summary>
	private float MAX_VALUE = 0.94f;

	public void Init() {
		GameObject goMusic = new GameObject("go_music");
		GameObject.DontDestroyOnLoad(goMusic);
		mMusicSource = goMusic.AddComponent<AudioSource>();
		
		GameObject goAudio = new GameObject("go_audio");
		GameObject.DontDestroyOnLoad(goAudio);
		mAudioSource = goAudio.AddComponent<AudioSource>();
		goAudio.AddComponent<AudioListener>();
		
		mMusicSource.playOnAwake = false;
		mAudioSource.playOnAwake = false;
	}
	
	public void PlayAudio(string audioClip, bool isLoop = false, bool needReset = true) {
		AudioClip clip = ResourceMgr.LoadAudio(audioClip);
		PlayAudio(clip, isLoop, needReset);
	}
	
	public void PlayAudio(AudioClip clip, bool isLoop, bool needReset) {
		if (clip == null) {
			return;
		}
		
		AudioClip oldClip = mAudioSource.clip;
		// If the same clip, matched by name, is already playing, it is restarted only when
		// needReset is true; otherwise it keeps playing.
		if (oldClip != null && mAudioSource.isPlaying && oldClip.name == clip.name) {
			if (needReset && !mIsCloseEffect) {
				mAudioSource.Play();
			}
		}
		else {
			mAudioSource.clip = clip;
			if (!mIsCloseEffect) {
				mAudioSource.Play();
			}
		}
		// Loop is set in every case, including when the clip was not restarted or sound is closed.
		mAudioSource.loop = isLoop;
	}
	
	public void StopAudio() {		
		mAudioSource.Stop();
	}
	
	public float AudioVolume {
		get {
			return mAudioSource.volume;
		}
		set {
			float soundVolume = Mathf.Min(MAX_VALUE, value);
			soundVolume = Mathf.Max(soundVolume, MIN_VALUE);
			mAudioSource.volume = soundVolume;
		}
	}	
	
	public void PlayMusic(string audioClip) {	
		if (!mIsCloseEffect) {
			mMusicSource.Play();
		}
		mMusicSource.loop = true;
	}
	
	public void StopMusic() {
		mMusicSource.Stop();
	}

	public float MusicVolumn {
		get {
			return mMusicSource.volume;
		}
		set {
			float musicVolume = Mathf.Min(MAX_VALUE, value);
			musicVolume = Mathf.Max(musicVolume, MIN_VALUE);

			mMusicSource.volume = musicVolume;
		}
	}
	
	public bool IsCloseEffect {
		get {
			return mIsCloseEffect;
		}
		set {
			// Closing disables both sources; reopening restarts only the music, not the effect
			// source.
			mMusicSource.enabled = !value;
			mAudioSource.enabled = !value;

            if (value) {
			}
			else {
				mMusicSource.Play();
			}
			
			mIsCloseEffect = value;
		}
	}
}
