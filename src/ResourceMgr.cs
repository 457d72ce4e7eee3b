/*
 * Loads assets from Resources folders by name and keeps each one in a per-category static
 * dictionary, so later requests skip Resources.Load. Each loader joins a fixed folder with the
 * name, logs an Error on a miss, and returns the cached or freshly loaded object. Misses are
 * handled in two ways. The UI, audio and sprite loaders cache null, so a missing asset is looked
 * up only once. The actor, scene and tile loaders return null without caching, so every call
 * retries. None of the caches are cleared in this class.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class ResourceMgr {
	/// <summary>
	/// Folder paths are relative to a Resources directory and are joined to names with
	/// Path.Combine.
	/// </summary>
	private const string UI_PREFAB = "Prefab/UI";
	private const string UI_MISC_PREFAB = "Prefab/UI/Misc";

	private const string ACTOR_PATH = "Prefab/Actor";
	private const string SCENE_PATH = "Prefab/Scene";
	private const string SCENE_TILE_PATH = "Prefab/SceneTile";

	private const string KILL_NUM_PATH = "KillNum";
	private const string COUNT_DOWN_PATH = "CountDown";
	private const string RANK_IMG_PATH = "RankImg";

	private const string SHARE_IMG = "ShareImage";
	private const string AUDIO_CLIP = "Audio";

	private const string IMG_SHOP_PATH = "Shop";

    private const string SKIN_PATH = "Skin";
	private const string LOCALIZE_PATH = "Localization";

	/// <summary>
	/// Shared by LoadWndPrefab and LoadWndMisc and keyed by the bare name, so a name first loaded
	/// from one folder is returned for the other as well.
	/// </summary>
	private static Dictionary<string, GameObject> mWndPrefabs = new Dictionary<string, GameObject>();
	private static Dictionary<string, AudioClip> mAudioClips = new Dictionary<string, AudioClip>();

	private static Dictionary<string, GameObject> mActorDict = new Dictionary<string, GameObject>();
	private static Dictionary<string, GameObject> mSceneDict = new Dictionary<string, GameObject>();
	private static Dictionary<string, GameObject> mSceneTileDict = new Dictionary<string, GameObject>();

	private static Dictionary<string, Sprite> mKillNum = new Dictionary<string, Sprite>();
	private static Dictionary<string, Sprite> mCountDownNum = new Dictionary<string, Sprite>();
	private static Dictionary<string, Sprite> mRankImgs = new Dictionary<string, Sprite>();
	private static Dictionary<string, Sprite> mShopImgs = new Dictionary<string, Sprite>();
    private static Dictionary<string, Sprite> mSkinSps = new Dictionary<string, Sprite>();
	private static Dictionary<string, Sprite> mLocalizeSp = new Dictionary<string, Sprite>();

	/// <summary>
	/// ContainsKey, rather than a null check, decides whether to load, which is what lets a cached
	/// null count as already loaded.
	/// </summary>
	public static GameObject LoadWndPrefab(string name) {
		if (!mWndPrefabs.ContainsKey(name)) {
			string path = Path.Combine(UI_PREFAB, name);
			GameObject prefab = Resources.Load(path) as GameObject;
			if (prefab == null) {
				LogMgr.Log(ClientLogType.Error, "prefab is null, name = {0}", name);
			}
            
			// Added even when null, so a missing window prefab keeps returning null without
			// another load attempt.
			mWndPrefabs.Add(name, prefab);
		}
		
		return mWndPrefabs[name];
	}

	public static GameObject LoadWndMisc(string name) {
		if (!mWndPrefabs.ContainsKey(name)) {
			string path = Path.Combine(UI_MISC_PREFAB, name);
			GameObject prefab = Resources.Load(path) as GameObject;
			if (prefab == null) {
				LogMgr.Log(ClientLogType.Error, "prefab is null, name = {0}", name);
			}
            
			mWndPrefabs.Add(name, prefab);
		}
		
		return mWndPrefabs[name];
	}

	public static AudioClip LoadAudio(string name) {
		if (!mAudioClips.ContainsKey(name)) {
			string path = Path.Combine(AUDIO_CLIP, name);
			AudioClip clip = Resources.Load<AudioClip>(path);
			if (clip == null) {
				LogMgr.Log(ClientLogType.Error, "clip is null");
			}
			
			// Null clips are cached the same way; SoundMgr.PlayAudio skips a null clip.
			mAudioClips.Add(name, clip);
		}
		
		return mAudioClips[name];
	}

	/// <summary>
	/// Returns the loaded asset itself, not a scene instance.
	/// </summary>
	public static GameObject LoadActor(string name) {
		if (!mActorDict.ContainsKey(name)) {
			string path = Path.Combine(ACTOR_PATH, name);
			// The as cast turns an asset of another type at this path into null, which is handled
			// the same as a missing asset.
			GameObject go = Resources.Load(path) as GameObject;
			if (null == go) {
				LogMgr.Log(ClientLogType.Error, "加载不到actor:{0}", name);
				// Returning before Add leaves misses uncached, so a later call tries
				// Resources.Load again.
				return null;
			}
			
			mActorDict.Add(name, go);
		}
		
		return mActorDict[name];
	}

	public static GameObject LoadScenePrefab(string name) {
		if (!mSceneDict.ContainsKey(name)) {
			string path = Path.Combine(SCENE_PATH, name);
			GameObject go = Resources.Load(path) as GameObject;
			if (null == go) {
				LogMgr.Log(ClientLogType.Error, "加载不到scene prefab:{0}", name);
				return null;
			}
			
			mSceneDict.Add(name, go);
		}
		
		return mSceneDict[name];
	}

	public static GameObject LoadSceneTile(string name) {
		if (!mSceneTileDict.ContainsKey(name)) {
			string path = Path.Combine(SCENE_TILE_PATH, name);
			GameObject go = Resources.Load(path) as GameObject;
			if (null == go) {
				LogMgr.Log(ClientLogType.Error, "加载不到scene tile:{0}", name);
				return null;
			}
			
			mSceneTileDict.Add(name, go);
		}
		
		return mSceneTileDict[name];
	}

	/// <summary>
	/// Sprite loaders follow the same cache-null pattern as the window loaders, each with its own
	/// dictionary, so equal names in different folders do not collide.
	/// </summary>
	public static Sprite LoadKillNum(string name) {
		if (!mKillNum.ContainsKey(name)) {
			string path = Path.Combine(KILL_NUM_PATH, name);
			Sprite sp = Resources.Load<Sprite>(path);
			if (null == sp) {
				LogMgr.Log(ClientLogType.Error, "加载不到kill num {0}", name);
			}
			
			mKillNum.Add(name, sp);
		}
		
		return mKillNum[name];
	}

	public static Sprite LoadCountDownNum(string name) {
		if (!mCountDownNum.ContainsKey(name)) {
			string path = Path.Combine(COUNT_DOWN_PATH, name);
			Sprite sp = Resources.Load<Sprite>(path);
			if (null == sp) {
				LogMgr.Log(ClientLogType.Error, "sp is null, name = {0}", name);
			}
			
			mCountDownNum.Add(name, sp);
		}
		
		return mCountDownNum[name];
	}

	public static Sprite LoadRankImg(string name) {
		if (!mRankImgs.ContainsKey(name)) {
			string path = Path.Combine(RANK_IMG_PATH, name);
			Sprite sp = Resources.Load<Sprite>(path);
			if (null == sp) {
				LogMgr.Log(ClientLogType.Error, "sp is null, name = {0}", name);
			}
			
			mRankImgs.Add(name, sp);
		}
		
		return mRankImgs[name];
	}

    /// <summary>
    /// Not cached, so each call loads again; ShareMgr calls it only while the icon file is not yet
    /// on disk.
    /// </summary>
    public static Texture2D LoadShareImage(string name) {
		string path = Path.Combine(SHARE_IMG, name);
		Texture2D tex = Resources.Load<Texture2D>(path);
        return tex;
	}
    
    public static Sprite LoadShopImg(string name) {
		if (!mShopImgs.ContainsKey(name)) {
			string path = Path.Combine(IMG_SHOP_PATH, name);
			Sprite sp = Resources.Load<Sprite>(path);
			if (null == sp) {
				LogMgr.Log(ClientLogType.Error, "sp is null, name = {0}", name);
			}
			
			mShopImgs.Add(name, sp);
		}
		
		return mShopImgs[name];
	}

	public static Sprite LoadSkin(string name) {
		if (!mSkinSps.ContainsKey(name)) {
			string path = Path.Combine(SKIN_PATH, name);
			Sprite sp = Resources.Load<Sprite>(path);
			if (null == sp) {
				LogMgr.Log(ClientLogType.Error, "sp is null, name = {0}", name);
			}
			
			mSkinSps.Add(name, sp);
		}
		
		return mSkinSps[name];
	}

	public static Sprite LoadLocalizeSp(string name) {
		if (!mLocalizeSp.ContainsKey(name)) {
			string path = Path.Combine(LOCALIZE_PATH, name);
			Sprite sp = Resources.Load<Sprite>(path);
			if (null == sp) {
				LogMgr.Log(ClientLogType.Error, "sp is null, name = {0}", name);
			}
			
			mLocalizeSp.Add(name, sp);
		}
		
		return mLocalizeSp[name];
	}
}
