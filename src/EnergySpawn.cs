/*
 * Keeps up to mEnergyNum energy pickups inside a mWidth by mHeight rectangle centred on this
 * object. mSpawnList holds one timer per pending spawn. On the first Update every timer starts at
 * mSpawnTime, so all pickups appear together. Any timer that would pass mSpawnTime spawns a pickup
 * at a random local point. Each PickUp from a child adds a timer starting at zero, so a
 * replacement appears about mSpawnTime seconds later.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
public class EnergySpawn : MonoBehaviour
{
    public float mWidth;
    public float mHeight;

    public int mEnergyNum;
    public float mSpawnTime;

    bool mIsFirstInit = true;

    void Awake()
    {

    }

    /// <summary>
    /// Draws the spawn rectangle in the editor through this object's transform, then restores the
    /// previous gizmo color.
    /// </summary>
    void OnDrawGizmos()
    {
        Color old = Gizmos.color;
        Gizmos.color = Color.blue;
        Vector3 p1 = transform.TransformPoint(new Vector3(-mWidth / 2, -mHeight / 2, 0));
        Vector3 p2 = transform.TransformPoint(new Vector3(mWidth / 2, -mHeight / 2, 0));
        Vector3 p3 = transform.TransformPoint(new Vector3(mWidth / 2, mHeight / 2, 0));
        Vector3 p4 = transform.TransformPoint(new Vector3(-mWidth / 2, mHeight / 2, 0));
        Gizmos.DrawLine(p1, p2);
        Gizmos.DrawLine(p2, p3);
        Gizmos.DrawLine(p3, p4);
        Gizmos.DrawLine(p4, p1);
        Gizmos.color = old;
    }

    List<float> mSpawnList = new List<float>();


    void Update()
    {
        if (mIsFirstInit)
        {
            for (int i = 0; i < mEnergyNum; i++)
            {
                mSpawnList.Add(mSpawnTime);
            }
            mIsFirstInit = false;
        }

        var removeList = new List<float>();
        for (int i = 0; i < mSpawnList.Count; i++)
        {
            // Primed timers already equal mSpawnTime, so any positive deltaTime passes this test
            // on the first frame.
            if (mSpawnList[i] + Time.deltaTime > mSpawnTime)
            {
                removeList.Add(mSpawnList[i]);
            }
            else
            {
                mSpawnList[i] += Time.deltaTime;
            }
        }

        for (int i = 0; i < removeList.Count; i++)
        {
            var go = ResourceMgr.LoadScenePrefab("energy_small");
            var newGo = GameObject.Instantiate(go);
            float x = UnityEngine.Random.Range(-mWidth / 2, mWidth / 2);
            float y = UnityEngine.Random.Range(-mHeight / 2, mHeight / 2);
            newGo.transform.localPosition = new Vector3(x, y, 0);
            newGo.name = string.Format("energy({0}, {1})", x, y);
            // With worldPositionStays false, the random localPosition stays relative to this
            // spawner.
            newGo.transform.SetParent(transform, false);
            var component = newGo.GetComponent<EnergyGameObject>();
            // Every pickup uses energy row 1 and grants 1 experience.
            component.Init(CsvEnergy.GetCsvData(1), 1, this);
            component.CanPick = true;
            // Removes by value. Any entry with an equal value passed the same test this frame, so
            // removing either one gives the same result.
            mSpawnList.Remove(removeList[i]);
        }
    }

    public void PickUp()
    {
        mSpawnList.Add(0);
    }
}
