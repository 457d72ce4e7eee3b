/*
 * Runs the revive offer shown after the player dies. On open it subscribes to ink and ad-removal
 * value changes and to video and interstitial ad close events, may show ads on mobile, fills the
 * texts and starts a named countdown coroutine. Every way out (paying ink, a closed video ad, the
 * close button or the countdown running out) calls mOnRelive or mOnDie from the biz and then
 * closes the window. OnWndClose undoes each subscription and stops the countdown, which other
 * dialogs pause by the name "Co_ReliveCountDown".
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;


public class ReliveWnd : WindowBase
{
    public Text mTxtKiller;

    public ImgNumCtrl mImgCountDown;

    public ImgNumCtrl mImgReliveCostInk;

    public Text mTxtInk;

    public Button mBtnWatchAd;

    public Button mBtnRemoveAd;

    public Button mBtnRestore;

    private ReliveWndBiz mBiz;

    public override void OnWndOpen(WindowBiz biz)
    {
        base.OnWndOpen(biz);

        // The handlers are added before the ads below are shown, so ink gained from a closed
        // interstitial already updates mTxtInk. OnWndClose removes the same handlers, so they stay
        // balanced across reopenings.
        Singleton<ME>.instance.mItemInk.mOnValChange += OnChange_InkNum;
        Singleton<ME>.instance.mItemRemoveAd.mOnValChange += OnChange_RemoveAd;
        EventMgr.RegisterEvent(name, EventMgrEventType.EVENT_VIDEO_AD_CLOSE, OnEvent_VideoAdClose);
        EventMgr.RegisterEvent(name, EventMgrEventType.EVENT_INSTL_AD_CLOSE, OnEvent_InstlAdClose);

        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Singleton<ME>.instance.mItemRemoveAd.Val == 0)
            {
                Singleton<PlatformCaller>.instance.ShowBanner();
            }
            // The interstitial is offered only on mobile, and only when ink is below 500,
            // mItemRemoveAd is 0 and the platform reports an ad ready.
            if (Singleton<ME>.instance.mItemInk.Val < 500 && Singleton<ME>.instance.mItemRemoveAd.Val == 0 && Singleton<PlatformCaller>.instance.CanShowAd(Singleton<PlatformCaller>.instance.AD_INSTL_SCENE_ID))
            {
                Singleton<PlatformCaller>.instance.ShowInstlAd();
            }
        }

        mBiz = biz as ReliveWndBiz;
        mTxtKiller.text = string.Format(Singleton<LanguageMgr>.instance.GetLanguage(30), Game.ColorFormat(Singleton<CombatMgr>.instance.mActorSword.mKiller, "#ff0000"));
        mImgReliveCostInk.SetNum(Game.CalcInkCost(Singleton<CombatMgr>.instance.mReliveTimes));
        mTxtInk.text = Singleton<ME>.instance.mItemInk.Val.ToString();
        if (Singleton<ME>.instance.mItemRemoveAd.Val == 1)
        {
            mBtnRemoveAd.gameObject.SetActive(false);
        }
        else
        {
            mBtnRemoveAd.gameObject.SetActive(true);
        }
        if (Application.platform == RuntimePlatform.Android)
        {
            mBtnRestore.gameObject.SetActive(false);
        }

        // The coroutine is started under a name so that StopCoroutine, SuspendCoroutine and
        // ResumeCoroutine, here and in ShopWnd, can reach it.
        Coroutine.DispatchService(Co_ReliveCountDown(), null, null, "Co_ReliveCountDown");
    }

    public override void OnWndClose()
    {
        Singleton<PlatformCaller>.instance.CloseBanner();
        Singleton<ME>.instance.mItemInk.mOnValChange -= OnChange_InkNum;
        Singleton<ME>.instance.mItemRemoveAd.mOnValChange -= OnChange_RemoveAd;
        EventMgr.UnregisterEvent(name);

        Coroutine.StopCoroutine("Co_ReliveCountDown");

        base.OnWndClose();
    }

    public void OnBtn_AddInk()
    {
        Singleton<SoundMgr>.instance.PlayAudio("btn_click");

        // Passing the countdown's name makes ShopWnd suspend it on open and resume it on close, so
        // time does not run out while the player buys ink.
        ShopWndBiz biz = new ShopWndBiz("Co_ReliveCountDown");
        UIWindowMgr.OpenWnd<ShopWnd>(biz);
    }

    public void OnBtn_Close()
    {
        Singleton<SoundMgr>.instance.PlayAudio("btn_click");

        if (mBiz.mOnDie != null)
        {
            mBiz.mOnDie();
        }
        UIWindowMgr.CloseWnd<ReliveWnd>();
    }

    public void OnBtn_ReliveCostInk()
    {
        Singleton<SoundMgr>.instance.PlayAudio("btn_click");

        int myInk = Singleton<ME>.instance.mItemInk.Val;
        int reliveCost = Game.CalcInkCost(Singleton<CombatMgr>.instance.mReliveTimes);
        // Example: with 300 ink and a cost of 200, 100 ink is left and the revive happens. With
        // 150 ink the shop opens instead and pauses the countdown.
        if (myInk >= reliveCost)
        {
            Singleton<ME>.instance.mItemInk.Val -= reliveCost;

            if (mBiz.mOnRelive != null)
            {
                mBiz.mOnRelive();
            }
            UIWindowMgr.CloseWnd<ReliveWnd>();

            // The count is raised after the revive, so the next death prices its revive by the new
            // count passed to Game.CalcInkCost.
            Singleton<CombatMgr>.instance.mReliveTimes++;
        }
        else
        {
            ShopWndBiz biz = new ShopWndBiz("Co_ReliveCountDown");
            UIWindowMgr.OpenWnd<ShopWnd>(biz);
        }
    }

    public void OnBtn_ReliveWatchAd()
    {
        Singleton<SoundMgr>.instance.PlayAudio("btn_click");

        // On mobile the revive is granted later, in OnEvent_VideoAdClose when the video closes. On
        // other platforms it is given at once, with no ad.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (!Singleton<PlatformCaller>.instance.CanShowAd(Singleton<PlatformCaller>.instance.AD_VIDEO_SCENE_ID))
            {
                UIWindowMgr.OpenConfirmCancelWnd(ConfirmCancelWndType.OnlyConfirm, string.Empty, "广告还没加载好，请稍后重试");
            }
            else
            {
                Singleton<PlatformCaller>.instance.ShowVideoAd();
            }
        }
        else
        {
            if (mBiz.mOnRelive != null)
            {
                mBiz.mOnRelive();
            }
            UIWindowMgr.CloseWnd<ReliveWnd>();
        }
    }

    public void OnBtn_RemoveAd()
    {
        Singleton<SoundMgr>.instance.PlayAudio("btn_click");

        // Only on iPhone is the product checked against the available list, and the countdown
        // suspended whichever branch runs. Elsewhere Buy is called while the countdown keeps
        // running.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (PlatformCallBack.mAvaliableProducts.IndexOf(Singleton<PlatformCaller>.instance.REMOVE_AD_PRODUCT) == -1)
            {
                UIWindowMgr.OpenConfirmCancelWnd(ConfirmCancelWndType.OnlyConfirm, string.Empty, Singleton<LanguageMgr>.instance.GetLanguage(44));
            }
            else
            {
                Singleton<PlatformCaller>.instance.Buy(Singleton<PlatformCaller>.instance.REMOVE_AD_PRODUCT);
            }
            Coroutine.SuspendCoroutine("Co_ReliveCountDown");
        }
        else
        {
            Singleton<PlatformCaller>.instance.Buy(Singleton<PlatformCaller>.instance.REMOVE_AD_PRODUCT);
        }
    }

    public void OnBtn_Restore()
    {
        Singleton<SoundMgr>.instance.PlayAudio("btn_click");

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Coroutine.SuspendCoroutine("Co_ReliveCountDown");
            // Confirming opens a connecting window with four lines of text and starts Restore,
            // leaving the countdown suspended. Cancelling resumes it.
            UIWindowMgr.OpenConfirmCancelWnd(ConfirmCancelWndType.Both, string.Empty, Singleton<LanguageMgr>.instance.GetLanguage(25),
                () =>
                {
                    List<string> desc = new List<string>() { Singleton<LanguageMgr>.instance.GetLanguage(21), Singleton<LanguageMgr>.instance.GetLanguage(22), Singleton<LanguageMgr>.instance.GetLanguage(23), Singleton<LanguageMgr>.instance.GetLanguage(24) };
                    NetConnectingBiz biz = new NetConnectingBiz(desc);
                    UIWindowMgr.OpenWnd<NetConnectingWnd>(biz);
                    Singleton<PlatformCaller>.instance.Restore();
                },
                () =>
                {
                    Coroutine.ResumeCoroutine("Co_ReliveCountDown");
                });
        }
        else
        {
            UIWindowMgr.OpenConfirmCancelWnd(ConfirmCancelWndType.OnlyConfirm, string.Empty, "敬请期待");
        }
    }

    /// <summary>
    /// Shows each remaining second and then waits one second. With a time of 3 it shows 3, 2, 1
    /// and, after three seconds, reports death and closes. A time of 0 or less skips the loop, so
    /// death follows at once.
    /// </summary>
    private IEnumerator Co_ReliveCountDown()
    {
        int time = CsvGeneral.GetInt(GeneralKey.CodeReliveWndCountDownTime);
        for (int i = 0; i < time; i++)
        {
            mImgCountDown.SetNum(time - i);
            yield return new WaitForSeconds(1);
        }
        if (mBiz.mOnDie != null)
        {
            mBiz.mOnDie();
        }
        UIWindowMgr.CloseWnd<ReliveWnd>();
    }

    /// <summary>
    /// The countdown is stopped first so it cannot also report death. Then mOnRelive runs and the
    /// window closes.
    /// </summary>
    private void OnEvent_VideoAdClose(EventMgrEventType eventId, MixedValue para)
    {
        LogMgr.Log(ClientLogType.Trace, "OnEvent_VideoAdClose");
        Coroutine.StopCoroutine("Co_ReliveCountDown");
        if (mBiz.mOnRelive != null)
        {
            mBiz.mOnRelive();
        }
        UIWindowMgr.CloseWnd<ReliveWnd>();
    }

    private void OnEvent_InstlAdClose(EventMgrEventType eventId, MixedValue para)
    {
        Singleton<ME>.instance.mItemInk.Val += Game.InstlInkBonus();
    }

    private void OnChange_InkNum(int oldVal, int newVal)
    {
        mTxtInk.text = newVal.ToString();
    }

    private void OnChange_RemoveAd(int oldVal, int newVal)
    {
        // The stored value is read rather than newVal. The button is hidden when the value is 1
        // and shown otherwise, the same check as in OnWndOpen.
        if (Singleton<ME>.instance.mItemRemoveAd.Val == 1)
        {
            mBtnRemoveAd.gameObject.SetActive(false);
        }
        else
        {
            mBtnRemoveAd.gameObject.SetActive(true);
        }
    }
}
