/*
 * Base game entity that owns one ActorGameObject, created from a prefab, and runs per-frame
 * actions and combat statuses against it. OnCreate must run first: it records the type, loads and
 * instantiates the prefab, caches its ActorGameObject, creates the heartbeat and marks the actor
 * alive. Drive merges newly added actions and statuses from staging lists, drives the unfinished
 * ones and drops the ended ones. Most other methods forward to the ActorGameObject behind a null
 * check that logs and returns a neutral default. After Die destroys the game object, those
 * forwarding calls return their defaults.
 */
using System.Collections.Generic;
using UnityEngine;

// 玩家类型
public enum ActorType
{
    Inside,     // 内部逻辑玩家
    Forward,    // 前端玩家
    Role,
}

/// <summary>
/// 实体的抽象类，提供生命，死亡等功能
/// </summary>
public abstract class Actor
{
    /// <summary>
    /// 加载的prefab创建的ActorGameObject实例，一个Actor只有一个ActorGo
    /// </summary>
    protected ActorGameObject mActorGo;

    /// <summary>
    /// 朝着的方向
    /// </summary>
    public Face mFace;

    /// <summary>
    /// 初始化位置
    /// </summary>
    public Vector2 mInitPos;

    /// <summary>
    /// 初始化旋转角度
    /// </summary>
    public Vector3 mInitRotation;

    /// <summary>
    /// 类型
    /// </summary>
    public ActorType mActorType;

    /// <summary>
    /// 心跳机制，用于定期检测等
    /// </summary>
    protected Heartbeat mHeartbeat;

    /// <summary>
    /// 移动速度
    /// </summary>
    public float mMoveSpeed = 2f;

    /// <summary>
    /// 旋转速度
    /// </summary>
    public float mRotateSpeed = 1f;

    /// <summary>
    /// 正在运行中的action list
    /// </summary>
    protected List<ActionBase> mAddActions = new List<ActionBase>();
    /// <summary>
    /// AddAction only appends to mAddActions. DriveAction moves the staged entries into this list
    /// at the start of its next pass, so an action added while this list is being iterated first
    /// runs on the following Drive call.
    /// </summary>
    protected List<ActionBase> mActions = new List<ActionBase>();

    /// <summary>
    /// 正在运行中的status list
    /// </summary>
    protected List<CombatStatus> mAddStatus = new List<CombatStatus>();
    /// <summary>
    /// Same staging scheme as for actions: AddStatus fills mAddStatus, and DriveStatus merges it
    /// into mStatus before iterating.
    /// </summary>
    protected List<CombatStatus> mStatus = new List<CombatStatus>();

    /// <summary>
    /// 是否存活中
    /// </summary>
    public bool IsAlive { get; protected set; }

    /// <summary>
    /// The constructor does no setup, so a subclass must call OnCreate itself before using any
    /// other member.
    /// </summary>
    protected Actor()
    {

    }

    /// <summary>
    /// 实例化一个actor的prefab，创建出ActorGameObject
    /// </summary>
    public virtual void OnCreate(string prefabName, ActorType actorType)
    {
        // The type is stored before loading, so it is set even when the prefab fails to load.
        mActorType = actorType;

        var go = ResourceMgr.LoadActor(prefabName);
        // On a missing prefab, only an error is logged. The heartbeat and IsAlive are still set,
        // so the actor exists with a null mActorGo and every guarded call logs and returns its
        // default.
        if (go == null)
        {
            LogMgr.Log(ClientLogType.Error, "prefab is null");
        }
        else
        {
            // SetActive(true) activates the instance whatever active state the prefab was saved
            // with.
            GameObject insGo = GameObject.Instantiate(go);
            insGo.SetActive(true);
            mActorGo = insGo.GetComponent<ActorGameObject>();
            if (mActorGo == null)
            {
                LogMgr.Log(ClientLogType.Error, "获取不到ActorGameObject组件");
            }
            else
            {
                // ActorGameObject.OnCreate fills its cached components and must run before any
                // forwarding call reaches it.
                mActorGo.OnCreate();
            }
        }

        // 心跳机制
        mHeartbeat = new Heartbeat();
        IsAlive = true;
    }

    /// <summary>
    /// Requires OnCreate first. The values are stored, then applied through the virtual move and
    /// rotate methods, so subclass overrides also run here.
    /// </summary>
    protected void Init(Vector2 position, Vector3 rotation)
    {
        mInitPos = position;
        this.LocalMoveTo(mInitPos);

        mInitRotation = rotation;
        this.LocalRotateTo(mInitRotation);
    }

    /// <summary>
    /// 释放
    /// </summary>
    public virtual void OnDispose()
    {

    }

    /// <summary>
    /// 主循环
    /// </summary>
    public virtual void Drive(float elapseSec)
    {
        // Actions are driven before statuses each frame.
        this.DriveAction(elapseSec);
        this.DriveStatus(elapseSec);
    }

    /// <summary>
    /// 保证add和remove在每帧都不会出问题
    /// </summary>
    /// <param name="elapseSec"></param>
    private void DriveAction(float elapseSec)
    {
        // The staged actions join the running list before iteration. icnt is safe to capture
        // because nothing adds to or removes from mActions inside the loop.
        mActions.AddRange(mAddActions);
        mAddActions.Clear();

        var removeList = new List<ActionBase>();
        for (int i = 0, icnt = mActions.Count; i < icnt; ++i)
        {
            var action = mActions[i];
            // An action that becomes ended during its own DriveAction is only noticed on the next
            // pass. Its mOnEnd fires then, and it is removed after the loop, one frame later.
            if (action.IsEnd)
            {
                removeList.Add(action);
                if (action.mOnEnd != null)
                {
                    action.mOnEnd();
                }
            }
            else
            {
                action.DriveAction(this, elapseSec);
            }
        }

        // 周期结束的解除绑定
        for(int i = 0; i < removeList.Count; i ++)
            mActions.Remove(removeList[i]);
        removeList.Clear();
    }

    /// <summary>
    /// Mirrors DriveAction, but ended statuses get no end callback.
    /// </summary>
    private void DriveStatus(float elapseSec)
    {
        mStatus.AddRange(mAddStatus);
        mAddStatus.Clear();

        var removeList = new List<CombatStatus>();
        for (int i = 0; i < mStatus.Count; ++i)
        {
            var status = mStatus[i];
            if (status.IsEnd)
            {
                removeList.Add(status);
            }
            else
            {
                status.Drive(elapseSec);
            }
        }

        // RemoveAll with IndexOf removes every entry that matches a collected status, so a status
        // object added twice loses both entries.
        mStatus.RemoveAll(s =>
        {
            if (removeList.IndexOf(s) != -1)
                return true;
            return false;
        });
        removeList.Clear();
    }

    /// <summary>
    /// Duplicates are not filtered; the same action added twice is driven twice per frame.
    /// </summary>
    public void AddAction(ActionBase action)
    {
        mAddActions.Add(action);
    }

    public void AddStatus(CombatStatus status)
    {
        mAddStatus.Add(status);
    }

    /// <summary>
    /// 死亡
    /// </summary>
    public virtual void Die(string killer)
    {
        // This clears mActorGo, so afterwards guarded getters return zero vectors or false.
        // Subclasses that need the position must read it before calling this.
        this.IsAlive = false;
        GameObject.Destroy(mActorGo.gameObject);
        mActorGo = null;
    }

    /// <summary>
    /// 移动
    /// </summary>
    /// <param name="toLocalPosition"></param>
    public virtual void LocalMoveTo(Vector2 toLocalPosition)
    {
        if (!IsActorGoValid(true))
            return;

        mActorGo.LocalMoveTo(toLocalPosition);
    }

    public virtual void LocalMoveBy(Vector2 byLocalPosition)
    {
        if (!IsActorGoValid(true))
            return;

        mActorGo.LocalMoveBy(byLocalPosition);
    }

    /// <summary>
    /// 旋转
    /// </summary>
    /// <param name="toLocalEulerAngles"></param>
    public virtual void LocalRotateTo(Vector3 toLocalEulerAngles)
    {
        if (!IsActorGoValid(true))
            return;

        mActorGo.LocalRotateTo(toLocalEulerAngles);
    }

    public virtual void LocalRotateBy(Vector3 byLocalEulerAngles)
    {
        if (!IsActorGoValid(true))
            return;

        mActorGo.LocalRotateBy(byLocalEulerAngles);
    }

    /// <summary>
    /// This is the shared guard for the forwarding methods. With logIfInvalid true, a null game
    /// object logs an error and the caller then returns its own default.
    /// </summary>
    private bool IsActorGoValid(bool logIfInvalid = false)
    {
        if (mActorGo == null)
        {
            if (logIfInvalid)
                LogMgr.Log(ClientLogType.Error, "mGoActor is null");

            return false;
        }

        return true;
    }

    /// <summary>
    /// 角色朝向朝前的单位向量
    /// </summary>
    public Vector2 GetFaceDiretion()
    {
        // When there is no game object, this returns Vector2.zero rather than a unit vector.
        if (!IsActorGoValid(true))
            return Vector2.zero;

        return mActorGo.GetFaceDirection();
    }

    /// <summary>
    /// 设置朝向
    /// </summary>
    public void SetFace(Face face)
    {
        // This returns early when the face is unchanged. mFace starts at the enum's default value,
        // so a first call with that value never reaches the sprite.
        if (mFace == face)
            return;
        mFace = face;
        mActorGo.SetFace(mFace);
    }

    /// <summary>
    /// 添加子节点
    /// </summary>
    public void AddChild(Actor actor)
    {
        // Both sides need a game object. The child's ActorGameObject is reparented under this
        // actor's.
        if (actor == null)
        {
            LogMgr.Log(ClientLogType.Error, "actor is null");
            return;
        }

        if (actor.mActorGo == null)
        {
            LogMgr.Log(ClientLogType.Error, "actor.mActorGo is null");
            return;
        }

        if (!IsActorGoValid(true))
            return;

        mActorGo.AddChild(actor.mActorGo);
    }

    /// <summary>
    /// 获得局部坐标
    /// </summary>
    public Vector2 GetLocalPosition()
    {
        if (!IsActorGoValid(true))
            return Vector2.zero;

        return mActorGo.GetLocalPosition();
    }

    /// <summary>
    /// 获得世界坐标
    /// </summary>
    public Vector2 GetWorldPosition()
    {
        if (!IsActorGoValid(true))
            return Vector2.zero;

        return mActorGo.GetWorldPosition();
    }

    public Vector3 GetLocalEulerAngles()
    {
        if (!IsActorGoValid(true))
            return Vector3.zero;

        return mActorGo.GetLocalEulerAngles();
    }

    /// <summary>
    /// 转化世界坐标成局部坐标
    /// </summary>
    /// <param name="worldPosition"></param>
    /// <returns></returns>
    public Vector2 InverseTransformPoint(Vector2 worldPosition)
    {
        if (!IsActorGoValid(true))
            return Vector2.zero;

        return mActorGo.InverseTransformPoint(worldPosition);
    }

    public Vector2 TransformPoint(Vector2 localPosition)
    {
        if (!IsActorGoValid(true))
            return Vector2.zero;

        return mActorGo.TransformPoint(localPosition);
    }

    /// <summary>
    /// 设置物体名
    /// </summary>
    public virtual void SetName(string name)
    {
        if (!IsActorGoValid(true))
            return;

        mActorGo.SetName(name);
    }

    /// <summary>
    /// A是否碰到了B
    /// </summary>
    public virtual bool IsTouching(Actor other)
    {
        // Both actors are guarded, and an error is logged for whichever side lacks a game object.
        if (!IsActorGoValid(true) || !other.IsActorGoValid(true))
            return false;

        return mActorGo.IsTouching(other.mActorGo);
    }

    /// <summary>
    /// 自己是否碰到了bx2d
    /// </summary>
    public bool IsTouchingWith(BoxCollider2D bx2d)
    {
        if (!IsActorGoValid(true))
            return false;

        return mActorGo.IsTouchingWith(bx2d);
    }

    public void SetAlpha(float alpha)
    {
        if (!IsActorGoValid(true))
            return;

        mActorGo.SetAlpha(alpha);
    }

    /// <summary>
    /// 加速效果
    /// </summary>
    public virtual void SetSpeedUp(bool speedUp)
    {
        // This switches the visual speed effect only; it changes neither mMoveSpeed nor any other
        // stored value.
        if (speedUp)
            mActorGo.PlaySpeedEffect();
        else
            mActorGo.StopSpeedEffect();
    }

    /// <summary>
    /// 水平和垂直是否碰撞了场景
    /// </summary>
    public bool IsCollideWithHorizontal()
    {
        if (!IsActorGoValid(true))
            return false;

        return mActorGo.IsCollideWithHorizontal();
    }

    public bool IsCollideWithVertical()
    {
        if (!IsActorGoValid(true))
            return false;

        return mActorGo.IsCollideWithVertical();
    }

    public bool IsCollideWithTop()
    {
        if (!IsActorGoValid(true))
            return false;

        return mActorGo.IsCollideWithTop();
    }

    public bool IsCollideWithBottom()
    {
        if (!IsActorGoValid(true))
            return false;

        return mActorGo.IsCollideWithBottom();
    }

    public bool IsCollideWithLeft()
    {
        if (!IsActorGoValid(true))
            return false;

        return mActorGo.IsCollideWithLeft();
    }

    public bool IsCollideWithRight()
    {
        if (!IsActorGoValid(true))
            return false;

        return mActorGo.IsCollideWithRight();
    }

    /// <summary>
    /// 冲刺音效
    /// </summary>
    public void PlaySpeedUpAudio()
    {
        if (!IsActorGoValid(true))
            return;

        mActorGo.PlaySpeedUpAudio();
    }

    /// <summary>
    /// 碰撞音效
    /// </summary>
    public void PlayCollisionAudio()
    {
        if (!IsActorGoValid(true))
            return;

        mActorGo.PlayCollisonAudio();
    }

    public void SetAppearance(ActorAbility ability)
    {
        if (!IsActorGoValid(true))
            return;
        mActorGo.SetAppearance(ability);
    }

    public void SetVolumn(float volumn)
    {
        if (!IsActorGoValid(true))
            return;

        mActorGo.SetVolumn(volumn);
    }

    public void SetScale(float scale)
    {
        if (!IsActorGoValid(true))
            return;

        mActorGo.SetScale(scale);
    }

    public float GetScale()
    {
        // The invalid-case default is 1, the neutral scale, unlike the zero defaults of the other
        // getters.
        if (!IsActorGoValid(true))
            return 1f;

        return mActorGo.GetScale();
    }

    public float GetOuterRadius()
    {
        if (!IsActorGoValid(true))
            return 0f;

        return mActorGo.GetOuterRadius();
    }

    public bool IsTouchingOuter(BoxCollider2D bx2d)
    {
        if (!IsActorGoValid(true))
            return false;

        return mActorGo.IsTouchingOuter(bx2d);
    }
}
