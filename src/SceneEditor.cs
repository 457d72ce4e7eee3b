/*
 * Holds a scene's playable area for edit-time drawing and runtime queries. Init runs once: it
 * collects the EnergySpawn children, finds the four bound colliders, derives the inner rectangle
 * from them and caches the main camera. The collision checks, RandomPosInScene and IsInViewPort
 * rely on what Init stored, so it must run before them. OnDrawGizmos draws a grid from mWidth,
 * mHeight and mCellSizeInPixel, plus the inner rectangle.
 */
using System.Collections.Generic;
using UnityEngine;

public class SceneEditor : MonoBehaviour
{
    public int mWidth;
    public int mHeight;

    public Vector2 mCellSizeInPixel;
    public List<EnergySpawn> mEnergySpawns;

    /// <summary>
    /// Lets Init run its body once; later calls return at once.
    /// </summary>
    private bool mIsInited = false;

    private BoxCollider2D mBoundLeft;
    private BoxCollider2D mBoundRight;
    private BoxCollider2D mBoundTop;
    private BoxCollider2D mBoundBottom;
    
    public float mXMin;
    public float mXMax;
    public float mYMin;
    public float mYMax;

    private Camera mCamera;
    /// <summary>
    /// Used only to turn mCellSizeInPixel into world units for the gizmo grid.
    /// </summary>
    private float mPixelPerUnit = 100.0f;

    public void Init()
    {
        if (mIsInited)
            return;
        Transform energySpawnTrans = transform.Find("energy_spawn");
        // The serialized mEnergySpawns list serves as the result buffer for the spawns under
        // "energy_spawn".
        energySpawnTrans.GetComponentsInChildren<EnergySpawn>(mEnergySpawns);
        Transform boundsTrans = transform.Find("bounds");
        if (boundsTrans == null)
        {
            LogMgr.Log(ClientLogType.Error, "bounds is null");
        }
        else
        {
            Transform leftTrans = boundsTrans.Find("left");
            mBoundLeft = leftTrans.GetComponent<BoxCollider2D>();
            Transform rightTrans = boundsTrans.Find("right");
            mBoundRight = rightTrans.GetComponent<BoxCollider2D>();
            Transform topTrans = boundsTrans.Find("top");
            mBoundTop = topTrans.GetComponent<BoxCollider2D>();
            Transform bottomTrans = boundsTrans.Find("bottom");
            mBoundBottom = bottomTrans.GetComponent<BoxCollider2D>();

            // Each bound sits inward from its wall by half the scaled collider size plus a fixed
            // 1.3. A left wall at x = -20 with size 2 and scale 1 gives mXMin = -20 + 1 + 1.3 =
            // -17.7.
            mXMin = leftTrans.localPosition.x + mBoundLeft.size.x / 2.0f * leftTrans.localScale.x + 1.3f;
            mXMax = rightTrans.localPosition.x - mBoundRight.size.x / 2.0f * rightTrans.localScale.x - 1.3f;
            mYMin = bottomTrans.localPosition.y + mBoundBottom.size.x / 2.0f * bottomTrans.localScale.x + 1.3f;
            mYMax = topTrans.localPosition.y - mBoundTop.size.x / 2.0f * topTrans.localScale.x - 1.3f;
        }

        // Cached for IsInViewPort.
        mCamera = Camera.main;
        mIsInited = true;
    }
    
    private void OnDrawGizmos()
    {
        // Returns before drawing because the loops below step by the cell size and would never end
        // on a zero step.
        if (Game.FloatEqual(mCellSizeInPixel.x, 0) || Game.FloatEqual(mCellSizeInPixel.y, 0))
        {
            LogMgr.Log(ClientLogType.Error, "mCellSizeInPixel过小");
            return;
        }
        Color tempColor = Gizmos.color;
        Gizmos.color = Color.green;

        float cellWidth = mCellSizeInPixel.x / mPixelPerUnit;
        float cellHeight = mCellSizeInPixel.y / mPixelPerUnit;

        // Half extents: mWidth 20 with 64-pixel cells gives 0.64 per cell and 6.4.
        float width = mWidth * cellWidth / 2;
        float height = mHeight * cellHeight / 2;

        Vector3 pt1 = new Vector3(-width, -height, 0);
        Vector3 pt2 = new Vector3(width, -height, 0);
        Vector3 pt3 = new Vector3(width, height, 0);
        Vector3 pt4 = new Vector3(-width, height, 0);

        // Lines start at the left edge and step one cell; the closing right and top edges come
        // from the outline drawn after the loops.
        for (float left = -width;left < width; left += cellWidth)
        {
            Vector3 pt11 = new Vector3(left, -height, 0);
            Vector3 pt21 = new Vector3(left, height, 0);
            Gizmos.DrawLine(pt11, pt21);
        }

        for (float top = -height; top < height; top += cellHeight)
        {
            Vector3 pt11 = new Vector3(-width, top, 0);
            Vector3 pt21 = new Vector3(width, top, 0);
            Gizmos.DrawLine(pt11, pt21);
        }

        Gizmos.DrawLine(pt1, pt2);
        Gizmos.DrawLine(pt2, pt3);
        Gizmos.DrawLine(pt3, pt4);
        Gizmos.DrawLine(pt4, pt1);

        Gizmos.color = Color.red;
        Vector3 pt11_ = new Vector3(mXMin, mYMin, 0);
        Vector3 pt21_ = new Vector3(mXMax, mYMin, 0);
        Vector3 pt31_ = new Vector3(mXMax, mYMax, 0);
        Vector3 pt41_ = new Vector3(mXMin, mYMax, 0);
        Gizmos.DrawLine(pt11_, pt21_);
        Gizmos.DrawLine(pt21_, pt31_);
        Gizmos.DrawLine(pt31_, pt41_);
        Gizmos.DrawLine(pt41_, pt11_);
        
        Gizmos.color = tempColor;
    }

    public bool IsCollideWithHorizontal(BoxCollider2D bx2d)
    {
        // IsTouching reports contact from the last physics step, and it needs the bound colliders
        // that Init found.
        return bx2d.IsTouching(mBoundTop) || bx2d.IsTouching(mBoundBottom);
    }
    public bool IsCollideWithVertical(BoxCollider2D bx2d)
    {
        return bx2d.IsTouching(mBoundLeft) || bx2d.IsTouching(mBoundRight);
    }
    public bool IsCollideWithTop(BoxCollider2D bx2d)
    {
        return bx2d.IsTouching(mBoundTop); 
    }
    public bool IsCollideWithBottom(BoxCollider2D bx2d)
    {

        return bx2d.IsTouching(mBoundBottom);
    }
    public bool IsCollideWithLeft(BoxCollider2D bx2d)
    {

        return bx2d.IsTouching(mBoundLeft);
    }
    public bool IsCollideWithRight(BoxCollider2D bx2d)
    {
        return bx2d.IsTouching(mBoundRight);
    }

    public Vector2 RandomPosInScene()
    {
        // Float Random.Range includes both ends, so the point may fall on the rectangle's edge.
        float x = UnityEngine.Random.Range(mXMin, mXMax);
        float y = UnityEngine.Random.Range(mYMin, mYMax);

        return new Vector2(x, y);
    }

    public bool IsInViewPort(Vector2 pos)
    {
        // An orthographic camera's half-height is orthographicSize, its half-width follows from
        // the screen aspect, and 2 is added on each side. Size 5 on 1920×1080 gives a half-width
        // of 8.89, so x passes when strictly within 10.89 of the camera.
        float height = mCamera.orthographicSize;
        float width = (float)Screen.width / Screen.height * height;
        float locateWidth = width + 2;
        float locateHeight = height + 2;

        if (pos.x > mCamera.transform.position.x - locateWidth
            && pos.x < mCamera.transform.position.x + locateWidth
            && pos.y > mCamera.transform.position.y - locateHeight
            && pos.y < mCamera.transform.position.y + locateHeight)
        {
            return true;
        }

        return false;
    }
}
