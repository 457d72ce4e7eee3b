/*
 * Fills a package offer card from a CsvPackage row, starts a purchase for it and shows a countdown
 * to the package refresh time. OnWndOpen stores the row. With null, it blanks the texts and hides
 * both images, and then OnBtn_Buy and Update do nothing. On iOS and Android the purchase goes
 * through PlatformCaller.Buy with the product id. On other platforms, ExchangePayment is called on
 * the root object's PlatformCallBack with the id plus a fixed suffix.
 */
using UnityEngine;
using UnityEngine.UI;

public class PackageCtrl : MonoBehaviour
{
    public Text mTxtTitle;
    public Text mTxtTimeLimit;
    public Image mImgPicture;
    public Image mImgIcon;
    public Text mTxtBaseInk;
    public Text mTxtExtraInk;
    public Text mTxtPrice;

    private CsvPackage mCsvPackage;

    public void OnWndOpen(CsvPackage csvPackage)
    {
        mCsvPackage = csvPackage;
        if (mCsvPackage == null)
        {
            mTxtTitle.text = string.Empty;
            mImgPicture.gameObject.SetActive(false);
            mImgIcon.gameObject.SetActive(false);
            mTxtBaseInk.text = string.Empty;
            mTxtExtraInk.text = string.Empty;
            mTxtPrice.text = string.Empty;
        }
        else
        {
            mTxtTitle.text = Singleton<LanguageMgr>.instance.GetLanguage(mCsvPackage.name_id);
            mImgPicture.sprite = ResourceMgr.LoadShopImg(mCsvPackage.picture_name);
            mImgIcon.sprite = ResourceMgr.LoadShopImg(mCsvPackage.icon_name);
            // Each amount is followed by a localized string looked up by a fixed id, 37 here and
            // 36 below.
            mTxtBaseInk.text = mCsvPackage.base_ink + " " + Singleton<LanguageMgr>.instance.GetLanguage(37);
            mTxtExtraInk.text = "+" + mCsvPackage.extra_ink + " " + Singleton<LanguageMgr>.instance.GetLanguage(36);
            mTxtPrice.text = "$" + mCsvPackage.price;
            // Native size is applied after the sprite is set, so the icon takes the new sprite's
            // dimensions.
            mImgIcon.SetNativeSize();
        }
    }

    public void OnBtn_Buy()
    {
        Singleton<SoundMgr>.instance.PlayAudio("btn_click", false, true);
        if (mCsvPackage != null)
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                Singleton<PlatformCaller>.instance.Buy(mCsvPackage.ProductId);
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                Singleton<PlatformCaller>.instance.Buy(mCsvPackage.ProductId);
            }
            else
            {
                GameRoot.RootGameObject.GetComponent<PlatformCallBack>().ExchangePayment(mCsvPackage.ProductId + "#123");
            }
        }
    }

    void Update()
    {
        if (mCsvPackage != null)
        {
            // Runs every frame. The cast truncates, so 90.7 seconds left shows as 90, and the
            // value goes negative once the refresh time has passed.
            int seconds = (int)(Singleton<ME>.instance.PackageRefreshTime - System.DateTime.Now).TotalSeconds;
            mTxtTimeLimit.text = Game.ToTimeString(seconds);
        }
    }
}
