/*
 * Fills a shop item from a CsvShop row and starts its purchase. iOS and Android use
 * PlatformCaller.Buy with the product id; other platforms call ExchangePayment on the root
 * object's PlatformCallBack with the id plus a fixed suffix. OnWndOpen reads the row at once, so
 * it expects a non-null row. It must also run before OnBtn_Buy, which uses the stored row.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopItemCtrl : MonoBehaviour
{
    public Image mImgIcon;
    public Text mTxtInkNum;
    public Text mTxtPrice;

    private CsvShop mCsvShop;

    public void OnWndOpen(CsvShop csvShop)
    {
        mCsvShop = csvShop;
        mImgIcon.sprite = ResourceMgr.LoadShopImg(mCsvShop.icon_name);
        mTxtInkNum.text = mCsvShop.ink_num + " " + Singleton<LanguageMgr>.instance.GetLanguage(37);
        mTxtPrice.text = "$" + mCsvShop.price;
        mImgIcon.SetNativeSize();
    }

    public void OnBtn_Buy()
    {
        Singleton<SoundMgr>.instance.PlayAudio("btn_click", false, true);
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Singleton<PlatformCaller>.instance.Buy(mCsvShop.ProductId);
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            Singleton<PlatformCaller>.instance.Buy(mCsvShop.ProductId);
        }
        else
        {
            GameRoot.RootGameObject.GetComponent<PlatformCallBack>().ExchangePayment(mCsvShop.ProductId + "#123");
        }
    }
}
