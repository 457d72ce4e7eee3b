/*
 * Destroys its own game object whenever OnDestroyAnimation is called.
 */
using UnityEngine;

public class DestroyOnEnd : MonoBehaviour 
{
	public DestroyOnEnd()
    {

    }

    public void OnDestroyAnimation()
    {
        Destroy(this.gameObject);
    }
}
