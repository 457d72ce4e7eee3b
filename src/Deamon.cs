/*
 * Drives every registered IDrivedAction that is not pending, once per Update, with the elapsed
 * time. An action is kept once however often it registers, and actions may register or
 * unregister while Update runs.
 */
using System.Collections.Generic;

public class Deamon : Singleton<Deamon>
{
    private List<IDrivedAction> mActions = new List<IDrivedAction>();

    public void RegisterAsDrivedAction(IDrivedAction action)
    {
        if (!mActions.Contains(action))
        {
            mActions.Add(action);
        }
    }

    public void UnRegisterAsDrivedAction(IDrivedAction action)
    {
        mActions.Remove(action);
    }

    public void Update(float elapseTime)
    {
        // Iterates a copy; an action unregistered by an earlier one in this pass is skipped, one
        // registered during the pass is first driven on the next Update.
        IDrivedAction[] actions = mActions.ToArray();
        for (int i = 0; i < actions.Length; i++)
        {
            if (!mActions.Contains(actions[i]))
            {
                continue;
            }
            if (!actions[i].IsPending())
            {
                actions[i].Drive(elapseTime);
            }
        }
    }
}
