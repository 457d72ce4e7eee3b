/*
 * On Awake, opens the battle window, initializes and then starts combat, and closes the lobby
 * window.
 */
using UnityEngine;

public class MainStage : MonoBehaviour
{
    // Use this for initialization
    void Awake()
    {
        UIWindowMgr.OpenWnd<BattleWnd>(null);
        Singleton<CombatMgr>.instance.Init();
        Singleton<CombatMgr>.instance.Start();
        UIWindowMgr.CloseWnd<GameLobbyWnd>(true);
    }
}
