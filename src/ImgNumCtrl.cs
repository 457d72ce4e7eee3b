/*
 * Shows an integer with digit images, loading each digit's sprite from one of two sets chosen by
 * mNumType.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImgNumCtrl : MonoBehaviour
{
    public enum NumType
    {
        White,
        Black,
    }

    public Image[] mImgNums;
    public NumType mNumType;

    public void SetNum(int num)
    {
        // All slots are hidden first, so digits left over from a longer number disappear.
        for (int i = 0; i < mImgNums.Length; i++)
        {
            mImgNums[i].gameObject.SetActive(false);
        }
        int index = 0;
        // Writes the least significant digit into slot 0. For 305, slots 0, 1 and 2 get 5, 0 and
        // 3, and 0 still shows a single "0".
        do
        {
            int digit = num % 10;
            num = num / 10;
            Sprite sp;
            if (mNumType == NumType.White)
                sp = ResourceMgr.LoadKillNum(digit.ToString());
            else
                sp = ResourceMgr.LoadCountDownNum(digit.ToString());
            mImgNums[index].gameObject.SetActive(true);
            mImgNums[index].sprite = sp;
            index++;
        } while (num != 0);
    }
}
