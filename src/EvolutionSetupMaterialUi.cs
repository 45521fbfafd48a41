/*
 * One material row in the evolution panel. It shows the required count, the owned count and the
 * item sprite. A shortage is marked by a blinking tween and a hidden tick. Enough material stops
 * the tween and shows the tick.
 */
using UnityEngine;

public class EvolutionSetupMaterialUi : UnityEngine.MonoBehaviour {

	public UISprite materialTexture;
	public UILabel materialNeeded;
	public UILabel materialOwned;
	public GameObject tickGO;
    public UITweener tweenBlink;

    public void SetupMonsterEvolutionUi(int materialId, int amount)
    {
        materialNeeded.text = amount.ToString();
        materialOwned.text = DBManager.Instance.GetEvolutionItemAmount(materialId).ToString();
		materialTexture.spriteName = DBManager.Instance.GetEvolutionItemData(materialId).atlasSpriteName;
        
        // Owning exactly the required amount counts as enough; for example, needing 3 and owning 3
        // shows the tick.
        if (amount <= DBManager.Instance.GetEvolutionItemAmount(materialId))
        {
	        Unblink();
            tickGO.SetActive(true);
        }
	    else
	    {
	        Blink();
            tickGO.SetActive(false);
	    }
    }

    private void Blink()
    {
        // Enables the tween and restarts it from its first state, so the blink is visible.
        tweenBlink.enabled = true;
        tweenBlink.PlayForward();
        tweenBlink.ResetToBeginning();
    }

    private void Unblink()
    {
        // Playing and resetting before disabling leaves the sprite at the tween's starting state
        // instead of mid-blink.
        tweenBlink.PlayForward();
        tweenBlink.ResetToBeginning();
        tweenBlink.enabled = false;
    }
}
