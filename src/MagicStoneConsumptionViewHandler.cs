/*
 * Shows one of two labels depending on whether the player has any magic stones, and records the
 * result in __isSufficient for a subclass's OnClickProceed. It reads the stored player data when
 * enabled and again one second after each DBManager dataUpdated notification. It subscribes in
 * OnEnable and unsubscribes in OnDisable and OnDestroy.
 */
using UnityEngine;
using System.Collections;
using Boomlagoon.JSON;

public class MagicStoneConsumptionViewHandler : MonoBehaviour {

    [SerializeField]
    private UILabel textSufficient;

    [SerializeField]
    private UILabel textInsufficient;

    /// <summary>
    /// Result of the last check. It stays false until Invalidate first runs past its wait.
    /// </summary>
    protected bool __isSufficient;

    private void OnEnable() {
        StartCoroutine(Invalidate(0f));
        DBManager.Instance.dataUpdated += DelayedInvalidate;
    }

    private void OnDisable() {
        DBManager.Instance.dataUpdated -= DelayedInvalidate;
    }

    private void OnDestroy()
    {
        DBManager.Instance.dataUpdated -= DelayedInvalidate;
    }

    private IEnumerator Invalidate(float delay = 0f) {

        yield return new WaitForSeconds(delay);

        JSONObject playerData = DBManager.Instance.GetPlayerData();
        int remainingStones = (int)playerData["magic_stones"].Number;
        // Any count above zero counts as enough, e.g. 1 shows the sufficient label, while 0 or a
        // negative value shows the other.
        if (remainingStones > 0)
        {
            textSufficient.gameObject.SetActive(true);
            textInsufficient.gameObject.SetActive(false);
            __isSufficient = true;
        }
        else
        {
            textSufficient.gameObject.SetActive(false);
            textInsufficient.gameObject.SetActive(true);
            __isSufficient = false;
        }
    }

    /// <summary>
    /// Re-reads one second after the notification rather than at once.
    /// </summary>
    private void DelayedInvalidate()
    {
        StartCoroutine(Invalidate(1f));
    }

    public virtual void OnClickProceed() {}

}
