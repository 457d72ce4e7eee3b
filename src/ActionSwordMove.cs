/*
 * Steers a sword actor toward a fixed direction for a configured time: each tick it turns toward
 * the target angle, moves along its current facing, cancels motion into walls, and ends once the
 * timer reaches the move time. Speeds come from the experience row for the sword's level, using
 * the faster pair while speed-up is active.
 */
using UnityEngine;

public class ActionSwordMove : ActionBase {
    private Vector2 mDirection;
    float mMoveTime;
    private float mTimer;

    public ActionSwordMove(Vector2 direction)
    {
        mMoveTime = CsvGeneral.GetFloat(GeneralKey.CodeMoveTime);

        mDirection = direction;
        mTimer = 0;
    }

    public override void DriveAction(Actor actor, float elapseSec)
    {
        if (actor == null)
        {
            LogMgr.Log(ClientLogType.Error, "actor is null");
            IsEnd = true;
            return;
        }

        ActorSword sword = actor as ActorSword;
        float toAngle = Game.CalcAngle(Vector2.right, mDirection);
        float currAngle = actor.GetLocalEulerAngles().z;

        float rotateSpeed;
        float moveSpeed;
        CsvExp csvData = CsvExp.GetCsvData(sword.mExp.mLevel);
        if (sword.mSpeedUp.IsInSpeedUp())
        {
            rotateSpeed = csvData.speed_up_rotate_speed;
            moveSpeed = csvData.speed_up_move_speed;
        }
        else
        {
            rotateSpeed = csvData.rotate_speed;
            moveSpeed = csvData.move_speed;
        }
        // Rotation is skipped within 0.01 of the target; MoveTowardsAngle turns at most
        // rotateSpeed × elapsed degrees per tick, e.g. 180 × 0.02 = 3.6.
        if (!Game.FloatEqual(toAngle, currAngle, 0.01f))
        {
            float nextAngle = Mathf.MoveTowardsAngle(currAngle, toAngle, rotateSpeed * elapseSec);
            actor.LocalRotateTo(new Vector3(0, 0, nextAngle));
        }

        Vector2 faceDir = actor.GetFaceDiretion();
        float distance = moveSpeed * elapseSec;
        Vector2 moveDis = faceDir * distance;
        actor.LocalMoveBy(moveDis);

        // The move is applied first, then only its horizontal part is undone if the actor now
        // touches a wall it is heading into; && binds before ||, so each side pairs a wall with
        // its direction.
        if (actor.IsCollideWithLeft() && faceDir.x < 0 || actor.IsCollideWithRight() && faceDir.x > 0)
        {
            Vector2 tmpDis = new Vector2(-moveDis.x, 0);
            actor.LocalMoveBy(tmpDis);
        }
        if (actor.IsCollideWithTop() && faceDir.y > 0 || actor.IsCollideWithBottom() && faceDir.y < 0)
        {
            Vector2 tmpDis = new Vector2(0, -moveDis.y);
            actor.LocalMoveBy(tmpDis);
        }

        mTimer += elapseSec;
        if (mTimer >= mMoveTime)
        {
            IsEnd = true;
            return;
        }
    }
}
