/*
 * Plain record of one ranked entry: player id, score and display name.
 */
using UnityEngine;

public class RankPlayer
{
    public int mPlayerId;
    public int mScore;
    public string mName;

    public RankPlayer(int playerId, int score, string name)
    {
        mPlayerId = playerId;
        mScore = score;
        mName = name;
    }
}
