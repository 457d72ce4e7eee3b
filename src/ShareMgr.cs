/*
 * Prepares a share icon on disk and hands share requests to PlatformCaller, with a store link
 * chosen by platform.
 */
using UnityEngine;
using System.IO;

public class ShareMgr : Singleton<ShareMgr> {
	/// <summary>
	/// Set by a field initializer, so the path is read when the singleton is constructed.
	/// </summary>
	private string CACHE_PATH = Application.persistentDataPath;

    public string SHARE_ICON = "sword_share_icon";

    public string ShareIconPath {
        get {
            return Path.Combine(CACHE_PATH, SHARE_ICON + ".png");
        }
    }

	public void Init() {
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
            // The icon is written once; an existing file is kept, so a changed icon asset is not
            // picked up until that file is removed.
            if (!File.Exists(ShareIconPath)) {
                Texture2D tex = ResourceMgr.LoadShareImage(SHARE_ICON);
                byte[] bytes = tex.EncodeToPNG();
                File.WriteAllBytes(ShareIconPath, bytes);
            }
		}
	}

	public void Share(string content, string imgPath) {
        if (Game.InIOSRuntimeOnly()) {
            Singleton<PlatformCaller>.instance.Share(content, imgPath, CsvGeneral.GetString(GeneralKey.CodeAppStoreShareUrl));
        }
        else if (Game.InAndroidRuntimeOnly()) {
            Singleton<PlatformCaller>.instance.Share(content, imgPath, CsvGeneral.GetString(GeneralKey.CodeGooglePlayShareUrl));
        }
        else {
            // Any other runtime gets only a confirm-only dialog, and nothing is shared.
            UIWindowMgr.OpenConfirmCancelWnd(ConfirmCancelWndType.OnlyConfirm, string.Empty, "敬请期待", null, null);
        }
	}
}
