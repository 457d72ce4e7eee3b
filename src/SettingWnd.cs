/*
 * Shows and changes the sound, control-handle and language settings held as values on
 * Singleton<ME>. The handle sprite and the dimmed language button are set from those values on
 * open. Later language changes, from here or elsewhere, redraw the buttons through a handler that
 * is added on open and removed on close.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingWnd : WindowBase
{
    public SoundButtonCtrl mSoundCtrl;

    public Image mImgHandle;
    public Sprite[] mSpHandle;

    public AlphaBtnCtrl mCNCtrl;
    public AlphaBtnCtrl mENCtrl;

    public override void OnWndOpen(WindowBiz biz)
    {
        base.OnWndOpen(biz);

        mSoundCtrl.OnWndOpen();

        // mSpHandle is indexed by the stored handle type, so it needs a sprite for each value, 0
        // and 1.
        mImgHandle.sprite = mSpHandle[Singleton<ME>.instance.mItemHandleType.Val];
        mCNCtrl.SetAlpha(1);
        mENCtrl.SetAlpha(1);
        if (Singleton<ME>.instance.mItemLanguage.Val == (int)LanguageMgr.Language.Chinese)
        {
            mENCtrl.SetAlpha(0.4f);
        }
        else
        {
            mCNCtrl.SetAlpha(0.4f);
        }
        Singleton<ME>.instance.mItemLanguage.mOnValChange += OnChange_Language;
    }

    public override void OnWndClose()
    {
        Singleton<ME>.instance.mItemLanguage.mOnValChange -= OnChange_Language;
        base.OnWndClose();
    }

    public void OnBtn_Handle()
    {
        Singleton<SoundMgr>.instance.PlayAudio("btn_click");

        int handleType = Singleton<ME>.instance.mItemHandleType.Val;
        // Toggles between two types: 0 becomes 1, and 1 becomes (1 + 1) % 2 = 0.
        handleType = (handleType + 1) % 2;
        mImgHandle.sprite = mSpHandle[handleType];
        Singleton<ME>.instance.mItemHandleType.Val = handleType;
    }

    public void OnBtn_Chinese()
    {
        Singleton<SoundMgr>.instance.PlayAudio("btn_click");

        Singleton<ME>.instance.mItemLanguage.Val = (int)LanguageMgr.Language.Chinese;
    }

    public void OnBtn_English()
    {
        Singleton<SoundMgr>.instance.PlayAudio("btn_click");

        Singleton<ME>.instance.mItemLanguage.Val = (int)LanguageMgr.Language.English;
    }

    private void OnChange_Language(int oldVal, int newVal)
    {
        // Both buttons are reset to full alpha first, so only the unselected language ends up
        // dimmed to 0.4. Chinese dims the English button, and any other value dims the Chinese one.
        mCNCtrl.SetAlpha(1);
        mENCtrl.SetAlpha(1);
        if (newVal == (int)LanguageMgr.Language.Chinese)
        {
            mENCtrl.SetAlpha(0.4f);
        }
        else
        {
            mCNCtrl.SetAlpha(0.4f);
        }
    }

    public void OnBtn_Close()
    {
        Singleton<SoundMgr>.instance.PlayAudio("btn_click");

        UIWindowMgr.CloseWnd<SettingWnd>();
    }
}
