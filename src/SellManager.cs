/*
 * Holds the monsters queued for sale on the sell screen and their running gold total. Drop slots
 * queue a box id with CanSellMonster and unqueue it with RemoveSellMonster. Each change updates
 * the total, the count label and the sell and cancel buttons, which are enabled only while the
 * list is non-empty. SellMonsters sends the list and total through a network coroutine and blocks
 * repeat calls until a callback arrives. Success stores the returned player data and empties every
 * slot through the clearContainer event. Showing monster info moves this screen out, and info
 * helper events bring it back.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using Prime31;

public class SellManager : SceneOverlayManager {
	public static SellManager Instance { get; private set; }
	
	public List<int> boxIds = new List<int>();
	/// <summary>
	/// Drop slots subscribe while enabled, so invoking this empties every active slot.
	/// </summary>
	public Action clearContainer;
	
	public UIButton sellButton;
	public UIButton cancelButton;
	public UILabel goldEarnedLabel;
	public UILabel totalMonsterLabel;
	
	public int goldEarned;

	/// <summary>
	/// Set while a sell request is in flight and reset by both the success and failure callbacks.
	/// </summary>
	private bool __isAttemptingSell;
	
	[SerializeField] private MultiWindowTransitionHandler mainTransitionHandler;

	void Awake() {
		Instance = this;
	}
	
	protected override void Start() {
        GA.API.Design.NewEvent(CustomDesignEvent.GenerateNavigationEvent(NavigationType.Sell));

		base.Start();
		ShowMonsterSelector();
		
		// Overwrites any serialized entries with the empty marker without changing the list's
		// length.
		for (int i = 0; i < boxIds.Count; i++) {
			boxIds[i] = Constants.defaultId;
		}

		SetButtonsStatus(false);
		UpdateGoldEarned();
		AddListeners();
	}

	void AddListeners() {
		UIMonsterInfoHelper.Instance.MonsterInfoHidden += TransitionIn;
		UIMonsterInfoHelper.Instance.MonsterInfoShown += TransitionOut;
	}

	void RemoveListeners() {
		UIMonsterInfoHelper.Instance.MonsterInfoHidden -= TransitionIn;
		UIMonsterInfoHelper.Instance.MonsterInfoShown -= TransitionOut;
	}

	void OnDestroy() {
        MainController.Instance.ShowTopUiPart();
		UIMonsterSelector.Instance.gameObject.SetActive(false);
		RemoveListeners();
	}

	protected override void OnEnable() {
		base.OnEnable();
	}
	
	protected override void OnDisable() {
		base.OnDisable();
		HideMonsterSelector();
	}
	
	void SetButtonsStatus(bool status) {
		sellButton.collider.enabled = status;
		sellButton.UpdateColor(status, true);
		cancelButton.collider.enabled = status;
		cancelButton.UpdateColor(status, true);
	}
	
	void UpdateTotalMonster() {
		// The label shows the queued count out of a fixed 10.
		totalMonsterLabel.text = boxIds.Count.ToString() + "/ 10";
	}
	
	void UpdateGoldEarned() {
		goldEarnedLabel.text = string.Format(Localization.Get("SELL_TOTAL_EARNED"), goldEarned);
	}
	
	void SellMonsterSuccess(string data) {
		__isAttemptingSell = false;
		SoundManager.Instance.Play(SFX.SellMonsters);
		DBManager.Instance.UpdatePlayerData(data);
		ClearContainers();
	}
	
	void SellMonsterFailed(string error) {
		__isAttemptingSell = false;
		LoadingTransitionHandler.Instance.ShowOkErrorWindow();
	}
	
	/// <summary>
	/// Adds the id only if it is not already queued and returns false for a duplicate. The first
	/// addition enables the buttons. For example, monsters priced 500 and 300 bring goldEarned to
	/// 800.
	/// </summary>
	public bool CanSellMonster(int boxId) {
		if (!boxIds.Contains(boxId)) {
			boxIds.Add(boxId);
			if (boxIds.Count == 1) {
				SetButtonsStatus(true);
			}
			
			goldEarned += DBManager.Instance.GetMonsterPriceFromBoxId(boxId);

			UpdateGoldEarned();
			
			UpdateTotalMonster();

			return true;
		}

		return false;
	}
	
	public void RemoveSellMonster(int boxId) {
		// Ids that are not queued are ignored, so the total cannot be reduced twice for one
		// monster.
		if (boxIds.Count == 0 || !boxIds.Contains(boxId)) {
			return;
		}
		
		goldEarned -= DBManager.Instance.GetMonsterPriceFromBoxId(boxId);

		UpdateGoldEarned();

		boxIds.Remove(boxId);
		Debug.Log(boxIds.Count);
		
		// Removing the last queued monster disables the buttons again.
		if (boxIds.Count == 0) {
			SetButtonsStatus(false);
		}

		UpdateTotalMonster();

		UIMonsterSelector.Instance.UpdateGroup();
	}

	public void ClearContainers() {
		// The slots are emptied before the list is cleared and the selector data is refreshed.
		clearContainer.fire();

		boxIds.Clear();

		SetButtonsStatus(false);

		goldEarned = 0;

		UpdateGoldEarned();

		UpdateTotalMonster();

		UIMonsterSelector.Instance.UpdateData();
	}
	
	public void SellMonsters() {
		if (__isAttemptingSell) {
			return;
		}
		__isAttemptingSell = true;

		// The list and total are sent as they are at this moment.
		StartCoroutine(NetworkManager.Instance.UpdatePlayerDataForSellMonsters(boxIds, goldEarned, SellMonsterSuccess, SellMonsterFailed));
	}

	public bool IsMonsterMarkedForSelling(int boxId) { 
		return boxIds.Contains(boxId);
	}

	public void TransitionIn() {
		// The selector is shown keyed by this object's name.
		UIMonsterSelector.Instance.ShowSelector(gameObject.name, false);
		MainController.Instance.HideTopUiPart();
		MainController.Instance.ShowBottomUiPart();
		mainTransitionHandler.TransitionIn();
	}

	public void TransitionOut() {
		UIMonsterSelector.Instance.HideSelector();
		mainTransitionHandler.TransitionOut();
	}

	public void ShowMonsterInfo(int boxId) {
		// The screen transitions out first, and the MonsterInfoHidden listener brings it back when
		// the info closes.
		TransitionOut();
		UIMonsterInfoHelper.Instance.UpdateUiAndShow(boxId, false);
	}
}
