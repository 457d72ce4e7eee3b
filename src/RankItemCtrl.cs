/*
 * Fills one leaderboard row. Ranks 3 and below show an image loaded as "rank_<rank>", higher ranks
 * show the number as text, and the name and score are wrapped in the given color.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankItemCtrl : MonoBehaviour
{
    public GameObject mGoImgRank;
    public GameObject mGoTxtRank;
    public Text mTxtRank;
    public Text mTxtName;
    public Text mTxtScore;
    public Image mRankImg;

    public void SetVal(int rank, string name, int score, string color)
    {
        // Both rank views are hidden first, so a reused row shows only the one chosen below.
        mGoImgRank.SetActive(false);
        mGoTxtRank.SetActive(false);
        if (rank <= 3)
        {
            mGoImgRank.SetActive(true);
            string fileName = string.Format("rank_{0}", rank);
            Sprite sp = ResourceMgr.LoadRankImg(fileName);
            mRankImg.sprite = sp;
        }
        else
        {
            mGoTxtRank.SetActive(true);
            mTxtRank.text = rank.ToString();
        }
        mTxtName.text = Game.ColorFormat(name, color);
        mTxtScore.text = Game.ColorFormat(score.ToString(), color);
    }
}
