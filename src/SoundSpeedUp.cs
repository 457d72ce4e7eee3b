/*
 * A sound effect that also holds a public reference to the ActorSword it belongs to.
 */
using UnityEngine;

public class SoundSpeedUp : SoundEffect 
{
    public ActorSword mOwner;
}
