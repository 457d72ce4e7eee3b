/*
 * Stores a scene's half-extents and derives an x/y range shrunk on each side by half the main
 * camera's view. Screen size and camera size are read once, at construction.
 */
using UnityEngine;

public class SceneInfo
{
    public float mWidth;
    public float mHeight;
    public float mXMin;
    public float mXMax;
    public float mYMin;
    public float mYMax;

    public SceneInfo(float width, float height)
    {
        mWidth = width;
        mHeight = height;

        Camera camera = Camera.main;
        float halfHeight = camera.orthographicSize;
        // Half the view width is half the height times the aspect ratio: orthographic size 5 on
        // 1920x1080 gives about 8.89.
        float halfWidth = halfHeight * Screen.width / Screen.height;

        // With a half-width of 50, x runs over (-41.11, 41.11). If half the view exceeds the
        // scene, min passes max and every check fails.
        mXMin = -mWidth + halfWidth;
        mXMax = mWidth - halfWidth;
        mYMin = -mHeight + halfHeight;
        mYMax = mHeight - halfHeight;
    }

    public bool InFieldOfView(Vector3 pos)
    {
        if (InFieldOfViewX(pos.x) && InFieldOfViewY(pos.y))
        {
            return true;
        }
        return false;
    }

    public bool InFieldOfViewX(float posX)
    {
        // The bounds are strict, so a value exactly on an edge counts as outside.
        if (posX > mXMin && posX < mXMax)
        {
            return true;
        }
        return false;
    }

    public bool InFieldOfViewY(float posY)
    {
        if (posY > mYMin && posY < mYMax)
        {
            return true;
        }
        return false;
    }

    public Vector2 RandomPosInScene()
    {
        float x = UnityEngine.Random.Range(mXMin, mXMax);
        float y = UnityEngine.Random.Range(mYMin, mYMax);
        return new Vector2(x, y);
    }
}
