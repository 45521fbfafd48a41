/*
 * Shows a rarity banner and plays its sound after a delay. A numeric rarity is bucketed into Get,
 * Rare or SuperRare, and the language setting picks the EN or CN label set. Hide turns off all six
 * labels and runs whenever the component is disabled, so a shown banner doesn't persist to the
 * next enable.
 */
using UnityEngine;
using System.Collections;

public class RarityLabelHandler : MonoBehaviour {

    private enum SummonRarity {
        Get = 0,
        Rare = 1,
        SuperRare = 2
    }

    [SerializeField]
    private GameObject EN_get;

    [SerializeField]
    private GameObject EN_rare;

    [SerializeField]
    private GameObject EN_superRare;

    [SerializeField]
    private GameObject CN_get;

    [SerializeField]
    private GameObject CN_rare;

    [SerializeField]
    private GameObject CN_superRare;

    public void Show(int rarity, float delay) {
        GameObject target;
        SFX sfx;

        // The default branch returns, so target and sfx count as assigned for the compiler.
        // getRarity itself returns only the three handled values.
        switch(getRarity(rarity)) {
            case SummonRarity.Get:
            sfx = SFX.GachaGet;

                // Only exactly "en" selects the EN labels; any other language value selects the CN
                // set.
                if (Constants.Language.Equals("en"))
                {
                    target = EN_get;
                }
                else
                {
                    target = CN_get;
                }
                break;
            case SummonRarity.Rare:
                sfx = SFX.GachaRare;

                if (Constants.Language.Equals("en"))
                {
                    target = EN_rare;
                }
                else
                {
                    target = CN_rare;
                }
                break;
            case SummonRarity.SuperRare:
                sfx = SFX.GachaSuperRare;

                if (Constants.Language.Equals("en"))
                {
                    target = EN_superRare;
                }
                else
                {
                    target = CN_superRare;
                }
                break;
            default:
                // Failsafe
                Debug.Log("[RarityLabelHandler] Impossibruuu!");
                return;
        }

        // E.g. rarity 4 with language "en" shows EN_rare and plays GachaRare after delay seconds.
        StartCoroutine(delayedShow(target, sfx, delay));
    }

    public void Hide() {
        EN_get.SetActive(false);
        EN_rare.SetActive(false);
        EN_superRare.SetActive(false);
        CN_get.SetActive(false);
        CN_rare.SetActive(false);
        CN_superRare.SetActive(false);
    }

    private void OnDisable() {
        Hide();
    }

    /// <summary>
    /// Runs as a coroutine on this component, so deactivating the GameObject during the wait
    /// cancels it.
    /// </summary>
    private IEnumerator delayedShow(GameObject target, SFX sfx, float delay){
        yield return new WaitForSeconds (delay);

        target.SetActive (true);
        SoundManager.Instance.Play(sfx);
    }

    /// <summary>
    /// Buckets the value: 2 or lower (including 0 and negatives) is Get, 3 to 4 is Rare, and 5 and
    /// above is SuperRare. Values above 6, e.g. 7, are still SuperRare but are logged.
    /// </summary>
    private SummonRarity getRarity(int rarity) {
        SummonRarity result;

        if (rarity <= 2)
        {
            result = SummonRarity.Get;
        }
        else if (rarity <= 4)
        {
            result = SummonRarity.Rare;
        }
        else
        {
            result = SummonRarity.SuperRare;
            if (rarity > 6)
            {
                Debug.Log(string.Format("[RarityLabelHandler] Rarity value of {0} exceeded maximum possible rarity of 6! Defaults to SuperRare.", rarity));
            }
        }

        return result;
    }
}
