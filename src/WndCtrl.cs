/*
 * Abstract base for window controllers, requiring the open and close hooks that DragHandleCtrl
 * implements.
 */
using UnityEngine;

public abstract class WndCtrl : MonoBehaviour
{
    public abstract void OnWndOpen();
    public abstract void OnWndClose();
}
