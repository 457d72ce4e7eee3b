/*
 * Plays a level-up text animation and then destroys its own object. StartShow sets the text and
 * launches the coroutine. The coroutine raises the text from y 15 to 65, then from 65 to 75 while
 * fading alpha from 1 to 0, and finally hides it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LevelUpTipsCtrl : MonoBehaviour
{
    public Text mTxtLevelUp;

    public void StartShow(string tips)
    {
        mTxtLevelUp.text = tips;
        Coroutine.DispatchService(Co_ShowLevelUp(), this, null, null);
    }

    IEnumerator Co_ShowLevelUp()
    {
        mTxtLevelUp.gameObject.SetActive(true);
        Vector3 pos1 = new Vector3(0, 15, 0);
        Vector3 pos2 = new Vector3(0, 65, 0);
        Vector3 pos3 = new Vector3(0, 75, 0);
        mTxtLevelUp.rectTransform.anchoredPosition = pos1;
        Color color = mTxtLevelUp.color;
        color.a = 1;
        mTxtLevelUp.color = color;
        float time1 = 0.5f;
        float time2 = 0.5f;
        float delta = 0.02f;
        // Time advances by a fixed 0.02 per step rather than by measured frame time, so each 0.5
        // phase takes about 25 WaitForSeconds(0.02) steps.
        float timer = 0;

        while (timer < time1)
        {
            Vector3 pos = Vector3.Lerp(pos1, pos2, timer / time1);
            mTxtLevelUp.rectTransform.anchoredPosition = pos;
            timer += delta;
            yield return new WaitForSeconds(delta);
        }

        timer = 0;
        while (timer < time2) 
        {
            Vector3 pos = Vector3.Lerp(pos2, pos3, timer / time2);
            mTxtLevelUp.rectTransform.anchoredPosition = pos;
            float alpha = Mathf.Lerp(1, 0, timer / time2);
            color.a = alpha;
            mTxtLevelUp.color = color;
            timer += delta;
            yield return new WaitForSeconds(delta);
        }
        mTxtLevelUp.gameObject.SetActive(false);
        if (this.gameObject != null)
        {
            // Destroying the object here lets each popup spawned by BattlePlayerInfoCtrl remove
            // itself with no other cleanup.
            GameObject.Destroy(gameObject);
        }
    }
}
