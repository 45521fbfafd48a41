/*
 * Drives the UI for one party member's active skill: the icon, the countdown, the charged and
 * activated effects, and how the button reacts to input. Holding a press for descriptionTime (0.5
 * s) shows the pawn's skill description through a coroutine; releasing cancels that coroutine and
 * hides the description. A click is ignored while TurnManager reports the stage busy. Otherwise it
 * asks the pawn to toggle its active skill and shows or hides the activated effect based on the
 * result.
 */
using UnityEngine;
using System.Collections;

public class UIActiveSkillHelper : MonoBehaviour {
	public UITexture uiTexture;
	public UIButton uiButton;
	public PlayerPawn pawn;
	public UILabel skillCountdownLabel;
	public GameObject fullyChargeGO;
	public GameObject skillChargeAnimGO;
	public GameObject skillActivatedGO;
	
	private float descriptionTime = 0.5f;
	private float descriptionTimer = 0f;
	private bool isShowingActiveSkillDescription = false;
	
	private bool isDescriptionTimerRunning = false;
	
	public void SetUiTexture(int monsterId) {
		uiTexture.mainTexture = AssetBundleManager.Instance.GetMonsterIcon(monsterId);
		uiTexture.autoResizeBoxCollider = true;
		// Both overloads force the icon to 250×250 and let the box collider follow that size.
		uiTexture.width = 250;
		uiTexture.height = 250;
	}
	
	public void SetUiTexture(string textureName) {
		uiTexture.mainTexture = (Texture2D)Resources.Load("Characters/texture_char_icon_" + textureName + Constants.ImageQualitySuffix);
		uiTexture.autoResizeBoxCollider = true;
		uiTexture.width = 250;
		uiTexture.height = 250;
	}
	
	public void UpdateCountdown(int countdown) {
		skillCountdownLabel.text = countdown.ToString();
		// Only a countdown of exactly 0 plays the charged sound and shows the charge effects;
		// ActiveSkillUsed hides them again.
		if (countdown == 0) {
			SoundManager.Instance.Play(SFX.ActiveSkillFullyCharged);
			skillChargeAnimGO.SetActive(true);
			fullyChargeGO.SetActive(true);
		}
	}

	public void ActiveSkillActivated() {
		SoundManager.Instance.Play(SFX.ActiveSkillActivated);
		skillActivatedGO.SetActive(true);
	}
	
	public void ActiveSkillDeactivated() {
		skillActivatedGO.SetActive(false);
	}
	
	public void ActiveSkillUsed() {
		fullyChargeGO.SetActive(false);
		skillChargeAnimGO.SetActive(false);
		ActiveSkillDeactivated();
	}
	
	public void SetAsActive() {
		PlayerSelectionAnimationHelper animHelper = GetComponent<PlayerSelectionAnimationHelper>();
		
		if (animHelper) {
			animHelper.GoUp();
		}
	}

	public void UnSetAsActive() {
		PlayerSelectionAnimationHelper animHelper = GetComponent<PlayerSelectionAnimationHelper>();
		
		if (animHelper) {
			animHelper.GoDown();
		}
	}
	
	void OnPress(bool isDown) 
	{
		if(isDown) 
		
		{
			print("ON PRESSED!!");
			// The flag stops repeated press events from starting a second timer.
			if (!isDescriptionTimerRunning)
			{
				isDescriptionTimerRunning = true;
				StartCoroutine(StartShowSkillTimer());
			}
		}
		else 
		{
			print("ON RELEASED");
			isDescriptionTimerRunning = false;
			// Cancelling the pending timer means a short tap never shows the description.
			StopAllCoroutines();
			pawn.HideSkillDescription();
		}
	}
	
	IEnumerator StartShowSkillTimer()
	{
		
		Debug.Log ("Start COROUTINE");	
		
		yield return new WaitForSeconds(descriptionTime);
		pawn.ShowSkillDescription();
		// This also stops any other coroutine running on this component.
		StopAllCoroutines();
		isDescriptionTimerRunning = false;
	
		Debug.Log ("END COROUTINE");
	}
	
	void OnClick() {
		if (TurnManager.Instance.IsStageBusy()) {
			return;
		}
		
		if (pawn.ActiveSkillButtonPressed()) {
			ActiveSkillActivated();
		} else {
			ActiveSkillDeactivated();
		}
	}
	
}
