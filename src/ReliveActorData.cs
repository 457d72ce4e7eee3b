/*
 * Holds what is needed to bring an actor back after mWaitTime: its battle row, score, name,
 * position and level, all set by the constructor.
 */
using UnityEngine;

public class ReliveActorData
{
    public CsvBattleActor mCsvBattleActor;
    public int mScore;
    public float mWaitTime;

    public string mName;
    public Vector2 mPos;
    public int mLevel;

    public ReliveActorData(CsvBattleActor csv, int score, float waitTime, string name, Vector2 pos, int level)
    {
        mCsvBattleActor = csv;
        mScore = score;
        mWaitTime = waitTime;
        mName = name;
        mPos = pos;
        mLevel = level;
    }

}
