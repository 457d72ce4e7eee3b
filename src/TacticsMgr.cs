/// <summary>
/// Singleton whose ChooseTactics takes an ActorSword and changes no state.
/// </summary>
public class TacticsMgr : Singleton<TacticsMgr>
{
    public void ChooseTactics(ActorSword actorSword)
    {
    }
}
