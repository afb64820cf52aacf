/*
 * Closes the rate panel and brings back the header and side panel in level 0, or the game-over
 * panel in any other level.
 */
using UnityEngine;

// The rate-us panel that GameManager.OnRateUs opens.
public class RateMe : MonoBehaviour
{
    public void OnDismiss()
    {
        GameManager gm = GameManager._instance;
        gameObject.SetActive(false);
        gm.isRateFocused = false;
        if (Application.loadedLevel == 0)
        {
            gm.panelHeader.SetActive(true);
            gm.sidePanelObject.SetActive(true);
        }
        else
        {
            gm.panelGameOver.SetActive(true);
        }
    }
}
