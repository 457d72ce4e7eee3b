/*
 * Keeps an ActionSwordMove running for the bound sword at all times, driving it directly rather
 * than through the actor's action list. The direction stored by AddMove takes effect only when the
 * running move ends and a new one is created.
 */
using UnityEngine;

/// <summary>
/// 剑行走
/// </summary>
public class Move
{
    private ActorSword mBindActor;

    public ActionSwordMove mMove;

    /// <summary>
    /// 停止后如果碰撞需要移动的设置
    /// </summary>
    public bool mWillMove;

    private Vector2 mDirection;

    public Move(ActorSword actorSword)
    {
        mBindActor = actorSword;

        // 默认开始朝右
        mDirection = Vector2.right;
    }

    public void AddMove(Vector2 direction)
    {
        mWillMove = true;
        mDirection = direction;
    }

    public void StopMove()
    {
        mWillMove = false;
    }

    public void Drive(float elapseSec)
    {
        // Both branches create a move with the latest direction; the only difference is that a
        // pending AddMove flag is cleared.
        if (mMove == null || mMove.IsEnd)
        {
            if (mWillMove)
            {
                mMove = new ActionSwordMove(mDirection);
                mWillMove = false;
                mMove.DriveAction(mBindActor, elapseSec);
            }
            else
            {
                mMove = new ActionSwordMove(mDirection);
                mMove.DriveAction(mBindActor, elapseSec);
            }
        }
        else
        {
            mMove.DriveAction(mBindActor, elapseSec);
        }
    }
}
