/*
 * Carries a tips window's text and an optional path. positionRequire is true only when the
 * constructor that takes start and end positions is used; the other constructor leaves both
 * positions at zero.
 */
using UnityEngine;

public class TipsWndBiz : WindowBiz
{
    public string content;
    public Vector3 startPos;
    public Vector3 endPos;

    public bool positionRequire;

    public TipsWndBiz(string content)
    {
        this.content = content;
        startPos = Vector3.zero;
        endPos = Vector3.zero;
        positionRequire = false;
    }

    public TipsWndBiz(string content, Vector3 startPos, Vector3 endPos)
    {
        this.content = content;
        this.startPos = startPos;
        this.endPos = endPos;
        positionRequire = true;
    }
}
