/*
 * Moves the transform linearly from a start to an end position over `time` seconds. It then snaps
 * to the end, disables itself and runs the completion callback once. StartMove resets the timer
 * and re-enables it.
 */
using System;
using UnityEngine;

public class MovePosition : MonoBehaviour
{
    public Vector3 startPosition;
    public Vector3 endPosition;
    public float time;
    private float timer = 0;
    private System.Action onMoveEnd;

    public void StartMove(Vector3 start, Vector3 end, Action onMoveEnd = null)
    {
        startPosition = start;
        endPosition = end;
        transform.position = start;
        timer = 0;
        enabled = true;
        this.onMoveEnd = onMoveEnd;
    }

    void Update()
    {
        timer += Time.deltaTime;
        if (timer < time)
        {
            // Example: with time 2 and 0.5 s elapsed, progress is 0.25, a quarter of the way.
            float progress = timer / time;
            Vector3 pos = Vector3.Lerp(startPosition, endPosition, progress);
            transform.position = pos;
        }
        else if (transform != null)
        {
            transform.position = endPosition;
            timer = 0;
            enabled = false;
            if (onMoveEnd != null)
            {
                onMoveEnd();
                // Cleared so that the callback runs only once per StartMove.
                onMoveEnd = null;
            }
        }
    }
}
