/*
 * On each enable, looks up the localized text for mId, loads a sprite using that text and can
 * resize the image to the sprite's native size.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizeImageCtrl : MonoBehaviour 
{
    public int mId;
    public bool mSetNativeSize = true;

    public void OnEnable()
    {
        Image img = GetComponent<Image>();
        img.sprite = ResourceMgr.LoadLocalizeSp(Singleton<LanguageMgr>.instance.GetLanguage(mId));
        if (mSetNativeSize)
        {
            img.SetNativeSize();
        }
    }
}
