/*
 * Energy pickup that flies toward its picker and then grants experience. PickUp marks it taken and
 * tells its spawner, which schedules a replacement. Update then moves it toward the picker for up
 * to mTime seconds, or until it touches the picker's BoxCollider2D. It then adds mAddExp to the
 * picker's mExp and destroys itself. If the picker is gone or dead first, it is destroyed with no
 * reward.
 */
using UnityEngine;

public class EnergyGameObject : MonoBehaviour
{
    public CsvEnergy mBindEnergy;

    private int mAddExp;

    bool mIsPicked;

    bool mCanPick;
    public bool CanPick
    {
        get
        {
            return mCanPick;
        }
        set
        {
            mCanPick = value;
        }
    }

    public Actor mPicker;

    public bool IsPicked
    {
        get
        {
            return mIsPicked;
        }
    }

    const float mTime = 1f;
    float mTimer = 0;

    EnergySpawn mOwner;

    /// <summary>
    /// Clears the pick state, so the object starts unpicked. CanPick begins false and is set by the
    /// spawner after Init.
    /// </summary>
    public void Init(CsvEnergy csvEnergy, int addExp, EnergySpawn owner)
    {
        mBindEnergy = csvEnergy;
        mAddExp = addExp;
        mOwner = owner;

        mCanPick = false;
        mIsPicked = false;
        mPicker = null;
        mTimer = 0;
    }

    public void PickUp(Actor picker)
    {
        mIsPicked = true;
        mPicker = picker;
        if (mOwner != null)
        {
            mOwner.PickUp();
        }
    }

    void Update()
    {
        if (mIsPicked)
        {
            if (mPicker == null || !mPicker.IsAlive)
            {
                Destroy(this.gameObject);
                return;
            }
            mTimer += Time.deltaTime;
            if (mTimer > mTime || mPicker.IsTouchingWith(GetComponent<BoxCollider2D>()))
            {
                (mPicker as ActorSword).mExp.Add(mAddExp);
                Destroy(this.gameObject);
            }
            else
            {
                Vector3 start = transform.position;
                Vector3 target = mPicker.GetWorldPosition();
                // Lerps from the current, already moved position each frame, so the pull speeds
                // up: at half a second with mTime 1, it covers half of the remaining gap.
                Vector3 result = Vector3.Lerp(start, target, mTimer / mTime);
                transform.position = result;
            }
        }
    }
}
