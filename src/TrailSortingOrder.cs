/*
 * At Start, puts the attached TrailRenderer on the "actor" sorting layer.
 */
using UnityEngine;

public class TrailSortingOrder : MonoBehaviour
{
    void Start()
    {
        GetComponent<TrailRenderer>().sortingLayerName = "actor";
    }
}
