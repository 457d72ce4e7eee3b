/*
 * Refreshes the leaderboard on any frame where more than 0.02 s has passed since the last refresh.
 * It copies the combat manager's players, sorts them by score from high to low and fills as many
 * top rows as exist. It finds the local player by matching player ids against the sword actor's
 * bound battle actor id and shows that player with a 1-based rank. It also prints the number of
 * sword actors after a localized label.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RankPanelCtrl : MonoBehaviour
{
    public RankItemCtrl[] mRankItems;

    public RankItemCtrl mMyRank;

    public Text mTxtViewNum;

    /// <summary>
    /// Starting above REFRESH_TIME makes the first Update refresh at once.
    /// </summary>
    private float mTimer = 1.0f;

    private const float REFRESH_TIME = 0.02f;

    void Update()
    {
        mTimer += Time.deltaTime;
        if (mTimer > REFRESH_TIME)
        {
            mTimer = 0;
            // 实例化一个List<RankPlayer>，将RankPlayer拷贝进去，避免进行排序的时候影响数据
            List<RankPlayer> ranks = new List<RankPlayer>();
            ranks.AddRange(Singleton<CombatMgr>.instance.mRankPlayers);
            ranks.Sort(delegate(RankPlayer r1, RankPlayer r2)
            {
                // Comparing r2 to r1 gives descending order. List.Sort is not stable, so players
                // with tied scores may swap places between refreshes.
                return r2.mScore.CompareTo(r1.mScore);
            });

            //设置显示面板
            int showNum = Mathf.Min(mRankItems.Length, ranks.Count);
            // With 10 rows and 4 players, only rows 0 to 3 are written; the rest keep their
            // earlier values.
            for (int i = 0; i < showNum; ++i)
            {
                CsvBattleActor csv = CsvBattleActor.GetCsvData(ranks[i].mPlayerId);
                mRankItems[i].SetVal(i + 1, ranks[i].mName, ranks[i].mScore, csv.rank_color);
            }

            //设置自己排名面板
            RankPlayer mine = null;
            int mineRank = -1;
            for (int i = 0; i < ranks.Count; i++)
            {
                if (ranks[i].mPlayerId == Singleton<CombatMgr>.instance.mActorSword.mBindBattleActor.id)
                {
                    mine = ranks[i];
                    mineRank = i + 1;
                    break;
                }
            }
            CsvBattleActor mineCsv = CsvBattleActor.GetCsvData(mine.mPlayerId);
            mMyRank.SetVal(mineRank, mine.mName, mine.mScore, mineCsv.rank_color);

            //设置视野数量
            mTxtViewNum.text = Singleton<LanguageMgr>.instance.GetLanguage(19) + Singleton<CombatMgr>.instance.mActorSwords.Count.ToString();
        }
    }
}
