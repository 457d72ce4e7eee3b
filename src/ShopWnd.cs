/*
 * Shows the ink shop. On open it may suspend a coroutine named by the biz, then covers the window
 * until in-app purchasing reports ready, and then fills the package panel and one ShopItemCtrl per
 * shop entry. Ink and shop package changes update the display while the window is open. OnWndClose
 * resumes the suspended coroutine, stops the wait and removes the handlers.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class ShopWnd : WindowBase
{
    public PackageCtrl mPackageCtrl;
    public Text mTxtInkNum;
    public Transform mParent;
    public CoverCtrl mCover;

    /// <summary>
    /// Controls made on the first Show are kept and refilled on later calls instead of being
    /// instantiated again.
    /// </summary>
    private List<ShopItemCtrl> mShopItems = new List<ShopItemCtrl>();

    private ShopWndBiz mBiz;

    public override void OnWndOpen(WindowBiz biz)
    {
        base.OnWndOpen(biz);

        mBiz = biz as ShopWndBiz;
        // A caller such as ReliveWnd passes its countdown name here, so the countdown pauses while
        // the shop is open.
        if (mBiz != null && !string.IsNullOrEmpty(mBiz.mStopCo))
        {
            Coroutine.SuspendCoroutine(mBiz.mStopCo);
        }

        mTxtInkNum.text = Singleton<ME>.instance.mItemInk.Val.ToString();


        mCover.gameObject.SetActive(true);
        mCover.OnWndOpen();

        if (!PlatformCallBack.IsIAPInit)
        {
            // The cover stays up while this coroutine polls. Once purchasing is ready, both
            // branches hide the cover and call Show.
            Coroutine.DispatchService(Co_WaitForIAPCallBack(), null, null, "Co_WaitForIAPCallBack");
        }
        else
        {
            mCover.gameObject.SetActive(false);
            mCover.OnWndClose();

            Show();
        }

        Singleton<ME>.instance.mItemInk.mOnValChange += OnItemChange_Ink;
        Singleton<ME>.instance.mShopPackageId.mOnValChange += OnItemChange_ShopPackage;
    }

    public override void OnWndClose()
    {
        if (mBiz != null && !string.IsNullOrEmpty(mBiz.mStopCo))
        {
            Coroutine.ResumeCoroutine(mBiz.mStopCo);
        }

        mCover.OnWndClose();

        Coroutine.StopCoroutine("Co_WaitForIAPCallBack");

        Singleton<ME>.instance.mItemInk.mOnValChange -= OnItemChange_Ink;
        Singleton<ME>.instance.mShopPackageId.mOnValChange -= OnItemChange_ShopPackage;

        base.OnWndClose();
    }

    public void OnBtn_Back()
    {
        Singleton<SoundMgr>.instance.PlayAudio("btn_click");

        UIWindowMgr.CloseWnd<ShopWnd>();
    }

    private void OnItemChange_Ink(int oldNum, int newNum)
    {
        mTxtInkNum.text = newNum.ToString();
    }

    private void OnItemChange_ShopPackage(int oldNum, int newNum)
    {
        CsvPackage csv = CsvPackage.GetCsvData(Singleton<ME>.instance.mShopPackageId.Val);
        mPackageCtrl.OnWndOpen(csv);
    }

    private IEnumerator Co_WaitForIAPCallBack()
    {
        // Checks once per second, then waits a further 1.5 seconds before showing the items.
        while (!PlatformCallBack.IsIAPInit)
        {
            yield return new WaitForSeconds(1);
        }
        yield return new WaitForSeconds(1.5f);

        mCover.gameObject.SetActive(false);
        mCover.OnWndClose();

        Show();
    }

    private void Show()
    {
        CsvPackage csv = CsvPackage.GetCsvData(Singleton<ME>.instance.mShopPackageId.Val);
        mPackageCtrl.OnWndOpen(csv);

        GameObject go = ResourceMgr.LoadWndMisc("item_ink");
        List<CsvShop> shopInfos = CsvShop.GetAllItems();
        for (int i = 0; i < shopInfos.Count; i++)
        {
            // Example: with 4 shop entries and 4 existing controls, every control is refilled. On
            // the first Show, with no controls, 4 are instantiated under mParent.
            if (mShopItems.Count <= i)
            {
                GameObject obj = GameObject.Instantiate(go);
                ShopItemCtrl ctrl = obj.GetComponent<ShopItemCtrl>();
                ctrl.OnWndOpen(shopInfos[i]);
                obj.transform.SetParent(mParent, false);
                mShopItems.Add(ctrl);
            }
            else
            {
                mShopItems[i].OnWndOpen(shopInfos[i]);
            }
        }
    }
}
