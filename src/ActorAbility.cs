/// <summary>
/// Three ability levels, Normal, Medium and Strong, valued 0 to 2.
/// </summary>
public enum ActorAbility
{
    Normal,
    Medium,
    Strong,
}
