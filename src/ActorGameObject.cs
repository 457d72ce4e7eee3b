/*
 * MonoBehaviour on an actor prefab's root that carries out all of Actor's visual, transform,
 * collision and sound requests. OnCreate caches the transform, sprite renderer, body and outer
 * colliders, partial children, speed effect, two sound effects, three sword animators and the
 * rigidbody, then applies the global audio volume. Every other method relies on those caches, so
 * OnCreate must be called once before anything else. Scene-boundary checks are delegated to the
 * current combat scene through CombatMgr, using the body collider.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 各平台的实体和玩家之间的桥梁，为了方便扩展Actor.
/// </summary>
public class ActorGameObject : MonoBehaviour
{
    private Transform mCacheTrans;

    private SpriteRenderer mSpRender;

    private List<ActorPartialGameObject> mPartial;

    private BoxCollider2D mBoxCollider2D;

    private BoxCollider2D mOuterBoxCollider2D;

    private GameObject mGoSpeedEffect;

    private Animator mSpeedAnimator;

    /// <summary>
    /// 加速音效
    /// </summary>
    private SoundEffect mSoundSpeedUp;

    /// <summary>
    /// 碰撞音效
    /// </summary>
    private SoundEffect mSoundCollision;

    private Animator mAnimatorWeak;
    private Animator mAnimatorMedium;
    private Animator mAnimatorStrong;

    private Rigidbody2D mRig2d;

    /// <summary>
    /// 创建的时候调用
    /// </summary>
    public void OnCreate()
    {
        mCacheTrans = transform;
        mSpRender = GetComponent<SpriteRenderer>();
        mBoxCollider2D = GetComponent<BoxCollider2D>();
        // OnCreate expects children named outer, speed_effect, sound_speed_up, sound_collision,
        // jian_01, jian_02 and jian_03. Transform.Find returns null for a missing name, and the
        // chained call then throws.
        var tfOuter = mCacheTrans.Find("outer");
        mOuterBoxCollider2D = tfOuter.GetComponent<BoxCollider2D>();

        mPartial = new List<ActorPartialGameObject>();
        // Only direct children are scanned. Because ActorPartialGameObject inherits this OnCreate,
        // each partial found must itself have the same named children.
        int cnt = mCacheTrans.childCount;
        for (int i = 0; i < cnt; ++i)
        {
            var child = mCacheTrans.GetChild(i);
            var ins = child.GetComponent<ActorPartialGameObject>();
            if (ins != null)
            {
                ins.OnCreate();
                mPartial.Add(ins);
            }
        }

        mGoSpeedEffect = mCacheTrans.Find("speed_effect").gameObject;
        // The effect starts hidden. GetComponentInChildren(true) includes inactive objects, which
        // is needed because the effect was just deactivated.
        mGoSpeedEffect.SetActive(false);
        mSpeedAnimator = mGoSpeedEffect.GetComponentInChildren<Animator>(true);

        mSoundSpeedUp = mCacheTrans.Find("sound_speed_up").GetComponent<SoundEffect>();
        mSoundCollision = mCacheTrans.Find("sound_collision").GetComponent<SoundEffect>();

        mAnimatorWeak = mCacheTrans.Find("jian_01").GetComponent<Animator>();
        mAnimatorMedium = mCacheTrans.Find("jian_02").GetComponent<Animator>();
        mAnimatorStrong = mCacheTrans.Find("jian_03").GetComponent<Animator>();

        mRig2d = GetComponent<Rigidbody2D>();

        // New instances pick up the current global volume; later volume changes need an explicit
        // SetVolumn call.
        SetVolumn(Singleton<SoundMgr>.instance.AudioVolume);
    }

    /// <summary>
    /// 销毁的时候调用
    /// </summary>
    public void OnDispose()
    {

    }

    public void LocalMoveTo(Vector2 toLocalPosition)
    {
        mCacheTrans.localPosition = toLocalPosition;
    }

    /// <summary>
    /// The transform is shifted first, then MovePosition targets the resulting world position so
    /// the rigidbody follows the same spot. LocalMoveTo does not touch the rigidbody.
    /// </summary>
    public void LocalMoveBy(Vector2 byLocalPosition)
    {
        Vector3 offset = byLocalPosition;
        mCacheTrans.localPosition += offset;

        mRig2d.MovePosition(mCacheTrans.position);
    }

    public void LocalRotateTo(Vector3 toLocalEulerAngles)
    {
        mCacheTrans.localEulerAngles = toLocalEulerAngles;
    }

    /// <summary>
    /// The angles read back from localEulerAngles are Unity-normalized values, and the offset is
    /// added to them.
    /// </summary>
    public void LocalRotateBy(Vector3 byLocalEulerAngles)
    {
        Vector3 ea = mCacheTrans.localEulerAngles;
        mCacheTrans.localEulerAngles = ea + byLocalEulerAngles;
    }

    /// <summary>
    /// 设置朝向，意味着sp改变
    /// </summary>
    /// <param name="face"></param>
    public void SetFace(Face face)
    {
        // 主体的Face改变sprite的显示方向
        mSpRender.flipX = (face == Face.Left);

        // 需要同步face表现的付属部件，需播放动画的时候用到
        for (int i = 0; i < mPartial.Count; ++i)
        {
            // Only partials with syncFace enabled mirror the body's flip.
            var partial = mPartial[i];
            if (partial.syncFace)
            {
                partial.SetFace(face);
            }
        }
    }

    public Vector2 GetFaceDirection()
    {
        // This returns local +x in world space. flipX does not change the transform, so Face does
        // not affect this direction.
        return mCacheTrans.TransformDirection(Vector2.right);
    }

    /// <summary>
    /// 转化局部坐标成世界坐标
    /// </summary>
    /// <param name="localPosition"></param>
    /// <returns></returns>
    public Vector2 TransformPoint(Vector2 localPosition)
    {
        return mCacheTrans.TransformPoint(localPosition);
    }

    public Vector2 InverseTransformPoint(Vector2 worldPosition)
    {
        return mCacheTrans.InverseTransformPoint(worldPosition);
    }

    /// <summary>
    /// 添加子节点
    /// </summary>
    public void AddChild(ActorGameObject actorGo)
    {
        // With worldPositionStays false, the child keeps its local position, rotation and scale,
        // which become relative to this actor.
        actorGo.mCacheTrans.SetParent(mCacheTrans, false);
    }

    /// <summary>
    /// 得到局部坐标
    /// </summary>
    public Vector2 GetLocalPosition()
    {
        return mCacheTrans.localPosition;
    }

    /// <summary>
    /// 得到世界坐标
    /// </summary>
    public Vector2 GetWorldPosition()
    {
        return mCacheTrans.position;
    }

    public Vector3 GetLocalEulerAngles()
    {
        return mCacheTrans.localEulerAngles;
    }

    public void SetName(string name)
    {
        mCacheTrans.gameObject.name = name;
    }

    public bool IsTouching(ActorGameObject other)
    {
        var bx2dOther = other.mBoxCollider2D;
        // This returns false if either side has no body collider. Collider2D.IsTouching reports
        // contacts from the last physics update.
        if (mBoxCollider2D != null && other.mBoxCollider2D != null)
        {
            return mBoxCollider2D.IsTouching(bx2dOther);
        }
        return false;
    }

    /// <summary>
    /// 自己的碰撞盒在body下面
    /// </summary>
    public bool IsTouchingWith(BoxCollider2D bx2d)
    {
        if (mBoxCollider2D != null && bx2d != null)
        {
            return mBoxCollider2D.IsTouching(bx2d);
        }
        return false;
    }

    /// <summary>
    /// 设置透明度
    /// </summary>
    public void SetAlpha(float alpha)
    {
        // The whole body colour, including its RGB, is copied to the three sword sprites, not just
        // the alpha.
        var co = mSpRender.color;
        co.a = alpha;
        mSpRender.color = co;
        mAnimatorWeak.gameObject.GetComponent<SpriteRenderer>().color = co;
        mAnimatorMedium.gameObject.GetComponent<SpriteRenderer>().color = co;
        mAnimatorStrong.gameObject.GetComponent<SpriteRenderer>().color = co;
    }

    public void SetScale(float scale)
    {
        // The update is skipped when the x scale is within 0.01 of the target. For example, 1.0
        // against 1.005 does nothing, while 1.0 against 1.2 sets a uniform scale of 1.2.
        if (!Game.FloatEqual(mCacheTrans.localScale.x, scale, 0.01f))
            mCacheTrans.localScale = Vector3.one * scale;
    }

    /// <summary>
    /// 更改加速状态（暂时靠开启和关闭特效）
    /// </summary>
    public void PlaySpeedEffect()
    {
        mGoSpeedEffect.SetActive(true);
        mSpeedAnimator.Play("speed_effect");
    }

    public void StopSpeedEffect()
    {
        mGoSpeedEffect.gameObject.SetActive(false);
    }

    /// <summary>
    /// 是否撞到了墙壁
    /// </summary>
    public bool IsCollideWithHorizontal()
    {
        // These checks need the CombatMgr scene to exist and test only the body collider, not the
        // outer one.
        return Singleton<CombatMgr>.instance.mScene.IsCollideWithHorizontal(mBoxCollider2D);
    }

    public bool IsCollideWithVertical()
    {
        return Singleton<CombatMgr>.instance.mScene.IsCollideWithVertical(mBoxCollider2D);
    }

    public bool IsCollideWithTop()
    {
        return Singleton<CombatMgr>.instance.mScene.IsCollideWithTop(mBoxCollider2D);
    }

    public bool IsCollideWithBottom()
    {
        return Singleton<CombatMgr>.instance.mScene.IsCollideWithBottom(mBoxCollider2D);
    }

    public bool IsCollideWithLeft()
    {
        return Singleton<CombatMgr>.instance.mScene.IsCollideWithLeft(mBoxCollider2D);
    }

    public bool IsCollideWithRight()
    {
        return Singleton<CombatMgr>.instance.mScene.IsCollideWithRight(mBoxCollider2D);
    }

    public void PlaySpeedUpAudio()
    {
        // Playback restarts only once the previous clip has finished, so rapid repeated calls do
        // not stack or restart the sound.
        if (mSoundSpeedUp.IsEnd())
        {
            mSoundSpeedUp.Play();
        }
    }

    public void PlayCollisonAudio()
    {
        if (mSoundCollision.IsEnd())
        {
            mSoundCollision.Play();
        }
    }

    /// <summary>
    /// 根据能力等级显示对应外观
    /// </summary>
    public void SetAppearance(ActorAbility ability)
    {
        // All three swords are hidden first. An ability value other than Normal, Medium or Strong
        // leaves none shown.
        mAnimatorWeak.gameObject.SetActive(false);
        mAnimatorMedium.gameObject.SetActive(false);
        mAnimatorStrong.gameObject.SetActive(false);

        if (ability == ActorAbility.Normal)
        {
            mAnimatorWeak.gameObject.SetActive(true);
            mAnimatorWeak.Play("show");
        }
        else if (ability == ActorAbility.Medium)
        {
            mAnimatorMedium.gameObject.SetActive(true);
            mAnimatorMedium.Play("show");
        }
        else if (ability == ActorAbility.Strong)
        {
            mAnimatorStrong.gameObject.SetActive(true);
            mAnimatorStrong.Play("show");
        }
    }

    public void SetVolumn(float volumn) 
    { 
        mSoundCollision.SetVolumn(volumn); 
        mSoundSpeedUp.SetVolumn(volumn); 
    }

    public float GetScale()
    {
        return mCacheTrans.localScale.x;
    }

    public float GetOuterRadius()
    {
        // The result is outer collider width × outer child's x scale × root x scale. For example,
        // 2 × 0.5 × 1.5 = 1.5. Scales of any parent above the root are not included.
        return mOuterBoxCollider2D.size.x * mOuterBoxCollider2D.transform.localScale.x * mCacheTrans.localScale.x;
    }

    public bool IsTouchingOuter(BoxCollider2D bx2d)
    {
        // This tests the given collider against the outer collider, not against the body collider
        // used by IsTouchingWith.
        return bx2d.IsTouching(mOuterBoxCollider2D);
    }
}

/// <summary>
/// 角色部件，角色之外的部件随着角色需要调整，有些需要播放特效之类的
/// </summary>
public class ActorPartialGameObject : ActorGameObject
{
    // 是否需要与角色的朝向同步
    public bool syncFace = false;
}
