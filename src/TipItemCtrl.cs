/*
 * A pooled tip item that shows text, moves from start to end through MovePosition and then calls
 * onItemEnd with itself.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TipItemCtrl : MonoBehaviour, Iretrievable
{
    public Text txtContent;
    public MovePosition movePosition;
    private Action<TipItemCtrl> onItemEnd;

	public void OnRecycle ()
	{
        transform.SetParent(null, false);
        onItemEnd = null;
	}

    public void Init(string content, Action<TipItemCtrl> onItemEnd, Vector3 startPos, Vector3 endPos)
    {
        txtContent.text = content;
        // The callback is added with +=, so OnRecycle has to clear it or callbacks from earlier
        // uses would pile up.
        this.onItemEnd += onItemEnd;
        movePosition.StartMove(startPos, endPos, OnMoveEnd);
    }

    public void OnMoveEnd()
    {
        if (onItemEnd != null)
        {
            onItemEnd(this);
        }
    }
}
