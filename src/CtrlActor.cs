/// <summary>
/// Two kinds, Sword and Item, valued 0 and 1.
/// </summary>
public enum CtrlActor
{
    Sword,
    Item,
}
