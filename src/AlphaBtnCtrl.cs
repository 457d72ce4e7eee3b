/*
 * Applies one alpha to a button's normal tint and to an image, both as white with that alpha.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlphaBtnCtrl : MonoBehaviour
{
    public Button mBtn;
    public Image mImg;

    public void SetAlpha(float alpha)
    {
        Color color = new Color(1f, 1f, 1f, alpha);
        // ColorBlock is a struct, so it is copied, edited and assigned back to take effect.
        ColorBlock cb = mBtn.colors;
        cb.normalColor = color;
        mBtn.colors = cb;
        mImg.color = color;
    }
}
