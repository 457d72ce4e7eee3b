/*
 * Start-up entry. Initialises GameRoot and opens the lobby window. On the first launch only, it
 * sets the IsShowGuide flag and opens the guide window. It then loads the gamelobby scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameInit : MonoBehaviour
{
    private void Awake()
    {
        GameRoot.Init();

        UIWindowMgr.OpenWnd<GameLobbyWnd>();
        int isShowGuide = LocalPrefab.GetInt(LocalPrefab.Key.IsShowGuide, 0);

        if (isShowGuide == 0)
        {
            LocalPrefab.SetInt(LocalPrefab.Key.IsShowGuide, 1);
            UIWindowMgr.OpenWnd<GuideWnd>();
        }
        SceneManager.LoadScene("gamelobby");
    }
}
