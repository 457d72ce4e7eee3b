/*
 * Fills the attached Text with the localized string for mLanguageId each time the object is
 * enabled.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 文本信息的本地化
/// </summary>
public class LocalizeTextCtrl : MonoBehaviour 
{

    // 本地化文本编号
    public int mLanguageId;

    void OnEnable()
    {
        Text text = GetComponent<Text>();
        text.text = Singleton<LanguageMgr>.instance.GetLanguage(mLanguageId);
    }
}
