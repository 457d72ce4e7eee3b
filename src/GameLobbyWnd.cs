/*
 * The main lobby window. On open it fills in the ink count, the player name, the historical kill
 * count, the selected skin and the remove-ad and restore buttons from ME, and subscribes to ink,
 * remove-ad and kill changes; close unsubscribes all three. The left and right buttons move an
 * index through the CsvSkin list. Moving right is gated by each skin's unlock kill count, and
 * every move saves the new skin id to ME. Start copies the name and chosen skin into CombatMgr and
 * loads the "main" scene. Other buttons open the shop, settings and guide, share, show the
 * leaderboard, or run the platform purchase and restore flows.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.Collections;
using System.Collections.Generic;

public class GameLobbyWnd : WindowBase
{
    public Text mTxtInk;
    public InputField mInputField;
    public ImgNumCtrl mImgNumCtrl;
    public Image mImgSkin;
    public Button mBtnLeft;
    public Button mBtnRight;
    public Button mBtnRemoveAd;
    public Button mBtnRestore;

    public Animator mAni;
    /// <summary>
    /// Toggled by OnBtn_Shop to choose which Animator state to play. It starts false, so the first
    /// press plays "open".
    /// </summary>
    private bool mIsBtnOpen;

    //输入的名字
    private string mName;

    //当前皮肤的索引
    private int mCurSkinIndex = 0;

    public override void OnWndOpen(WindowBiz biz)
    {
        base.OnWndOpen(biz);
        this.mTxtInk.text = Singleton<ME>.instance.mItemInk.Val.ToString();

        //Name字符赋值
        string name = Singleton<ME>.instance.Name;
        this.mInputField.text = name;

        //历史击杀数赋值
        this.mImgNumCtrl.SetNum(Singleton<ME>.instance.mItemHisKill.Val);

        // Mirrors the input field text. OnInput_ValueChange keeps it current, and OnBtn_Start
        // stores it.
        this.mName = mInputField.text;


        // Finds the list index of the saved skin id. If no skin matches, mCurSkinIndex keeps its
        // earlier value, which is 0 the first time.
        int skinId = Singleton<ME>.instance.mItemSkinId.Val;
        List<CsvSkin> skins = CsvSkin.GetAllSkins();
        for (int i = 0; i < skins.Count; i++)
        {
            if (skins[i].id == skinId)
            {
                this.mCurSkinIndex = i;
                break;
            }
        }
        // The skin list is indexed directly, so it must not be empty.
        this.mImgSkin.sprite = ResourceMgr.LoadSkin(skins[mCurSkinIndex].sprite_name);
        // Arrow state follows the index. With 3 skins, index 0 disables left and enables right,
        // and index 2 does the reverse; with a single skin both are disabled.
        if (this.mCurSkinIndex == 0)
        {
            this.mBtnLeft.interactable = false;
        }
        else
        {
            this.mBtnLeft.interactable = true;
        }
        if (this.mCurSkinIndex == skins.Count - 1)
        {
            this.mBtnRight.interactable = false;
        }
        else
        {
            this.mBtnRight.interactable = true;
        }

        // A remove-ad value of 1 hides the button; any other value shows it.
        if (Singleton<ME>.instance.mItemRemoveAd.Val == 1)
        {
            this.mBtnRemoveAd.gameObject.SetActive(false);
        }
        else
        {
            this.mBtnRemoveAd.gameObject.SetActive(true);
        }

        //安卓不显示恢复按钮
        if (Application.platform == RuntimePlatform.Android)
        {
            // The restore button is hidden only on Android. On every other platform it keeps its
            // prefab state.
            this.mBtnRestore.gameObject.SetActive(false);
        }

        Singleton<ME>.instance.mItemInk.mOnValChange += this.OnChange_InkNum;
        Singleton<ME>.instance.mItemRemoveAd.mOnValChange += this.OnChange_RemoveAd;
        Singleton<ME>.instance.mItemHisKill.mOnValChange += this.OnChange_HisKillNum;
    }

    public override void OnWndClose()
    {
        Singleton<ME>.instance.mItemInk.mOnValChange -= this.OnChange_InkNum;
        Singleton<ME>.instance.mItemRemoveAd.mOnValChange -= this.OnChange_RemoveAd;
        Singleton<ME>.instance.mItemHisKill.mOnValChange -= this.OnChange_HisKillNum;
        base.OnWndClose();
    }

    /// <summary>
    /// 开始游戏正式战斗按钮
    /// </summary>
    public void OnBtn_Start()
    {
        // An empty name opens a confirm-only dialog and nothing else happens.
        if (string.IsNullOrEmpty(mInputField.text))
        {
            UIWindowMgr.OpenConfirmCancelWnd(ConfirmCancelWndType.OnlyConfirm, "", "请先输入名字");
            return;
        }

        Singleton<CombatMgr>.instance.mMyName = this.mName;
        // The scene id is always 1 here.
        Singleton<CombatMgr>.instance.mSceneId = 1;
        Singleton<ME>.instance.Name = this.mName;
        List<CsvSkin> skins = CsvSkin.GetAllSkins();
        // The skin list is fetched again and indexed with the current mCurSkinIndex.
        Singleton<CombatMgr>.instance.mSelectSkin = skins[mCurSkinIndex];
        SceneManager.LoadScene("main");
    }

    /// <summary>
    /// InputField的input值改变事件
    /// </summary>
    /// <param name="input"></param>
    public void OnInput_ValueChange(InputField input)
    {
        this.mName = input.text;
    }

    /// <summary>
    /// 添加丹墨按钮
    /// </summary>
    public void OnBtn_AddInk()
    {
        Singleton<SoundMgr>.instance.PlayAudio("btn_click", false, true);
        // Plays a click, then opens the shop with a ShopWndBiz built from Url.th_wx.
        ShopWndBiz biz = new ShopWndBiz(Url.th_wx);
        UIWindowMgr.OpenWnd<ShopWnd>(biz);
    }

    public void OnBtn_Share()
    {
        Singleton<SoundMgr>.instance.PlayAudio("btn_click", false, true);

        // The share text is a language id read from general config as CodeShareText, then sent
        // with ShareMgr's icon path.
        int textId = CsvGeneral.GetInt(GeneralKey.CodeShareText);
        Singleton<ShareMgr>.instance.Share(Singleton<LanguageMgr>.instance.GetLanguage(textId),Singleton<ShareMgr>.instance.ShareIconPath);
    }

    /// <summary>
    /// 去广告按钮
    /// </summary>
    public void OnBtn_RemoveAd()
    {
        Singleton<SoundMgr>.instance.PlayAudio("btn_click", false, true);

        //如果是ios的话，在初始化成功之前点击需要提示稍后再试，
        if (Game.InIOSRuntimeOnly())
        {
            //可购买商品中还没有去广告商品时提示
            if (PlatformCallBack.mAvaliableProducts.IndexOf(Singleton<PlatformCaller>.instance.REMOVE_AD_PRODUCT) == -1)
            {
                // On iOS, the purchase starts only when the remove-ad product appears in the
                // available products; otherwise a confirm-only dialog shows language entry 44.
                UIWindowMgr.OpenConfirmCancelWnd(ConfirmCancelWndType.OnlyConfirm, "", Singleton<LanguageMgr>.instance.GetLanguage(44));
            }
            else
            {
                Singleton<PlatformCaller>.instance.Buy(Singleton<PlatformCaller>.instance.REMOVE_AD_PRODUCT);
            }
        }
        else if (Game.InAndroidRuntimeOnly())
        {
            // Android buys directly. On every other platform the button does nothing beyond the
            // click sound.
            Singleton<PlatformCaller>.instance.Buy(Singleton<PlatformCaller>.instance.REMOVE_AD_PRODUCT);
        }
    }

    /// <summary>
    /// 操作指引按钮
    /// </summary>
    public void OnBtn_Guide()
    {
        Singleton<SoundMgr>.instance.PlayAudio("btn_click", false, true);
        UIWindowMgr.OpenWnd<GuideWnd>(null);
    }

    private void OnChange_InkNum(int oldVal, int newVal)
    {
        this.mTxtInk.text = newVal.ToString();
    }

    private void OnChange_RemoveAd(int oldVal, int newVal)
    {
        if (Singleton<ME>.instance.mItemRemoveAd.Val == 1)
        {
            this.mBtnRemoveAd.gameObject.SetActive(false);
        }
        else
        {
            this.mBtnRemoveAd.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 左按钮点击
    /// </summary>
    public void OnBtn_Left()
    {
        Singleton<SoundMgr>.instance.PlayAudio("btn_click", false, true);

        // Moving left has no unlock check; only moving right compares against the kill record. At
        // index 0 this does nothing.
        if(mCurSkinIndex > 0)
        {
            List<CsvSkin> skins = CsvSkin.GetAllSkins();

            mCurSkinIndex--;
            this.mImgSkin.sprite = ResourceMgr.LoadSkin(skins[mCurSkinIndex].sprite_name);
            if (mCurSkinIndex == 0)
            {
                this.mBtnLeft.interactable = false;
            }
            else
            {
                this.mBtnLeft.interactable = true;
            }
            if (mCurSkinIndex == skins.Count - 1)
            {
                this.mBtnRight.interactable = false;
            }
            else
            {
                this.mBtnRight.interactable = true;
            }

            // The chosen skin id is saved at once, so it is what the lobby restores on the next
            // open.
            Singleton<ME>.instance.mItemSkinId.Val = skins[mCurSkinIndex].id;
        }
    }

    /// <summary>
    /// 右按钮点击
    /// </summary>
    public void OnBtn_Right()
    {
        Singleton<SoundMgr>.instance.PlayAudio("btn_click", false, true);
        List<CsvSkin> skins = CsvSkin.GetAllSkins();
        // At the last index nothing happens beyond the click sound.
        if (mCurSkinIndex < skins.Count - 1)
        {
            //判断当前的皮肤是否解锁，如果没解锁提示；解锁直接更新图片
            CsvSkin csv = skins[mCurSkinIndex + 1];
            // For example, an unlock of 50 with a kill record of 30 shows language entry 38
            // formatted with 50, and leaves the index unchanged.
            if (Singleton<ME>.instance.mItemHisKill.Val < csv.unlock)
            {
                UIWindowMgr.OpenConfirmCancelWnd(ConfirmCancelWndType.OnlyConfirm, "", string.Format(Singleton<LanguageMgr>.instance.GetLanguage(38), csv.unlock));
                return;
            }

            mCurSkinIndex++;

            this.mImgSkin.sprite = ResourceMgr.LoadSkin(skins[mCurSkinIndex].sprite_name);
            if (mCurSkinIndex == 0)
            {
                this.mBtnLeft.interactable = false;
            }
            else
            {
                this.mBtnLeft.interactable = true;
            }
            if (mCurSkinIndex == skins.Count - 1)
            {
                this.mBtnRight.interactable = false;
            }
            else
            {
                this.mBtnRight.interactable = true;
            }

            Singleton<ME>.instance.mItemSkinId.Val = skins[mCurSkinIndex].id;
        }
    }

    public void OnBtn_Shop()
    {
        Singleton<SoundMgr>.instance.PlayAudio("btn_click", false, true);
        // Each press flips the state and plays the matching animation, so presses alternate
        // between "open" and "close".
        mIsBtnOpen = !mIsBtnOpen;
        if (mIsBtnOpen)
        {
            this.mAni.Play("open");
        }
        else
        {
            this.mAni.Play("close");
        }
    }

    public void OnBtn_Setting()
    {
        Singleton<SoundMgr>.instance.PlayAudio("btn_click", false, true);
        UIWindowMgr.OpenWnd<SettingWnd>(null);
    }

    public void OnBtn_Restore()
    {
        Singleton<SoundMgr>.instance.PlayAudio("btn_click", false, true);
        // Only the iPhone player gets a two-button dialog with language entry 25. Its confirm
        // callback opens NetConnectingWnd cycling tips 21–24 and calls Restore; cancel does
        // nothing. Every other platform gets a fixed confirm-only message.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            UIWindowMgr.OpenConfirmCancelWnd(ConfirmCancelWndType.Both, "", Singleton<LanguageMgr>.instance.GetLanguage(25), () =>
            {
                List<string> tips = new List<string>()
                {
                    Singleton<LanguageMgr>.instance.GetLanguage(21),
                    Singleton<LanguageMgr>.instance.GetLanguage(22),
                    Singleton<LanguageMgr>.instance.GetLanguage(23),
                    Singleton<LanguageMgr>.instance.GetLanguage(24),
                };

                NetConnectingBiz tmpBiz = new NetConnectingBiz(tips);
                UIWindowMgr.OpenWnd<NetConnectingWnd>(tmpBiz);
                Singleton<PlatformCaller>.instance.Restore();
            });
        }
        else
        {
            UIWindowMgr.OpenConfirmCancelWnd(ConfirmCancelWndType.OnlyConfirm, "", "敬请期待");
        }
    }

    /// <summary>
    /// 等待IAP初始化
    /// </summary>
    /// <returns></returns>
    IEnumerator Co_GameLobbyWndIAPInit()
    {
        // After a 0.1 second wait, opens NetConnectingWnd with tips 26–29 and closes it at the end
        // on every platform.
        yield return new WaitForSeconds(0.1f);

        //设置IAP

        List<string> tips = new List<string>()
        {
            Singleton<LanguageMgr>.instance.GetLanguage(26),
            Singleton<LanguageMgr>.instance.GetLanguage(27),
            Singleton<LanguageMgr>.instance.GetLanguage(28),
            Singleton<LanguageMgr>.instance.GetLanguage(29),
        };

        NetConnectingBiz biz = new NetConnectingBiz(tips);
        UIWindowMgr.OpenWnd<NetConnectingWnd>(biz);


        if (Game.InIOSRuntimeOnly())
        {
            // On iOS, IsIAPInit is polled once a second, then the remove-ad button is shown or
            // hidden by whether the product is available. This overrides the visibility that was
            // set from mItemRemoveAd.
            while (!PlatformCallBack.IsIAPInit)
            {
                yield return new WaitForSeconds(1f);
            }

            if (PlatformCallBack.mAvaliableProducts.IndexOf(Singleton<PlatformCaller>.instance.REMOVE_AD_PRODUCT) == -1)
            {
                //不存在去广告商品关闭去广告按钮
                this.mBtnRemoveAd.gameObject.SetActive(false);
            }
            else
            {
                this.mBtnRemoveAd.gameObject.SetActive(true);
            }
        }
        
        UIWindowMgr.CloseWnd<NetConnectingWnd>(false);
    }

    public void OnBtn_Rank()
    {
        Singleton<PlatformCaller>.instance.ShowLeaderboard();
    }

    public void OnChange_HisKillNum(int oldNum, int newNum)
    {
        // Updates the kill count display from the new value passed by the change event.
        this.mImgNumCtrl.SetNum(newNum);
    }

}
