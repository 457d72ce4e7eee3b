/*
 * Lays out a width-by-height grid of tile sprites centered on the parent and stores the grid's
 * half extents in the static mSceneInfo. Build runs in Awake and can run again, since it first
 * destroys the tiles it made before. OnDrawGizmos draws the tile area and the bounds held in
 * mSceneInfo.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneBuilder : MonoBehaviour
{
    public int width;
    public int height;

    public Transform sceneTileTrans;
    public GameObject mGoTileUnit;
    public Sprite mSkin;

    public static SceneInfo mSceneInfo;

    /// <summary>
    /// Tiles made by the last Build, kept so the next Build can destroy them.
    /// </summary>
    private List<GameObject> mGoTiles = new List<GameObject>();

    private void Awake()
    {
        this.Build();
    }

    public void Build()
    {
        for (int i = 0; i < mGoTiles.Count; i ++)
        {
            Destroy(mGoTiles[i]);
        }
        mGoTiles.Clear();
        
        float pixelPerUnit = mSkin.pixelsPerUnit;
        // Cell size in world units is the sprite's pixel size over its pixels per unit; a 128×64
        // sprite at 64 gives 2×1.
        float perCellWidth = mSkin.rect.width / pixelPerUnit;
        float perCellHeight = mSkin.rect.height / pixelPerUnit;

        // Stores half the grid size: width 10 with 2-unit cells gives 10.
        mSceneInfo = new SceneInfo(width / 2.0f * perCellWidth, height / 2.0f * perCellHeight);

        Vector3 srcPos = new Vector3(-mSceneInfo.mWidth, -mSceneInfo.mHeight);
        for (int i = 0; i < height; i ++)
        {
            for (int j = 0; j < width; j ++)
            {
                GameObject goTile = Instantiate(mGoTileUnit);
                goTile.name = string.Format("cell({0}, {1})", j, i);
                SpriteRenderer sr = goTile.GetComponent<SpriteRenderer>();
                sr.sprite = mSkin;
                goTile.transform.SetParent(sceneTileTrans, false);
                // Each tile is centered in its cell, measured from the bottom-left corner; with
                // 2-unit cells, cell (0, 0) lands at (-mWidth + 1, -mHeight + 1).
                goTile.transform.localPosition = srcPos + new Vector3(perCellWidth * j + perCellWidth / 2, perCellHeight * i + perCellHeight / 2, 0);
                mGoTiles.Add(goTile);
            }
        }
    }
    
    private void OnDrawGizmos()
    {
        Color tempColor = Gizmos.color;

        // The red outline is the full tile area; the cyan one is the min and max bounds held in
        // SceneInfo.
        Gizmos.color = Color.red;
        Vector3 pt1 = new Vector3(-mSceneInfo.mWidth, -mSceneInfo.mHeight, 0);
        Vector3 pt2 = new Vector3(mSceneInfo.mWidth, -mSceneInfo.mHeight, 0);
        Vector3 pt3 = new Vector3(mSceneInfo.mWidth, mSceneInfo.mHeight, 0);
        Vector3 pt4 = new Vector3(-mSceneInfo.mWidth, mSceneInfo.mHeight, 0);
        Gizmos.DrawLine(pt1, pt2);
        Gizmos.DrawLine(pt2, pt3);
        Gizmos.DrawLine(pt3, pt4);
        Gizmos.DrawLine(pt4, pt1);

        
        Vector3 pt11 = new Vector3(mSceneInfo.mXMin, mSceneInfo.mYMin, 0);
        Vector3 pt21 = new Vector3(mSceneInfo.mXMax, mSceneInfo.mYMin, 0);
        Vector3 pt31 = new Vector3(mSceneInfo.mXMax, mSceneInfo.mYMax, 0);
        Vector3 pt41 = new Vector3(mSceneInfo.mXMin, mSceneInfo.mYMax, 0);
        Gizmos.color = Color.cyan;
        Gizmos.DrawLine(pt11, pt21);
        Gizmos.DrawLine(pt21, pt31);
        Gizmos.DrawLine(pt31, pt41);
        Gizmos.DrawLine(pt41, pt11);
        

        Gizmos.color = tempColor;
    }
}
