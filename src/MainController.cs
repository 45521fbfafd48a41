/*
 * Persistent main-screen controller that keeps the header labels and bars in step with DBManager's
 * player data, shows and hides the top and bottom bars, and switches tabs. The first instance
 * becomes Instance and survives scene loads. Start fades in, plays music, fills the UI, starts the
 * stamina timer and turns on the initial tab. InitiateUi also runs whenever DBManager raises
 * dataUpdated while this object is enabled. GoToTabbedScene maps a TabbedScene value to its toggle
 * and turns it on after a delay, optionally telling that tab to skip its scene load.
 */
using UnityEngine;
using System.Collections;
using Boomlagoon.JSON;

public class MainController : MonoBehaviour {
	
	public static MainController Instance;
	
	public UIToggle initialToggle;
	
	public UILabel playerName;
	public UILabel currentLevel;
	public UILabel currentExp;
	public UILabel currentSp;
	public UILabel maxSp;
	public UILabel gold;
	public UILabel magicStones;
	public UISprite expBar;
	public UISprite spBar;
	
	private bool isTopUiHidden;
	public Animation topPartAnims;
	
	private bool isBottomUiHidden;
	public Animation bottomPartAnims;
	
	[SerializeField]
	private UIToggle toggleMap;
	[SerializeField]
	private UIToggle toggleParty;
	[SerializeField]
	private UIToggle toggleMission;
	[SerializeField]
	private UIToggle toggleSummon;
	[SerializeField]
	private UIToggle toggleShop;
	[SerializeField]
	private UIToggle toggleFriend;

	#region Unity Function
	protected virtual void Awake()
	{
		// A second instance leaves Instance unchanged and is not destroyed by this code.
		if (Instance == null)
		{
			Instance = this;
			// Keeping this object across scene loads lets the header persist while tabs call
			// LoadScene.
			DontDestroyOnLoad(this.gameObject);
		}
	}
	
	protected virtual void Start() 
	{	
		ScreenFader.Instance.FadeIn();
		SoundManager.Instance.Play(BGM.Main, true, true);
		// BE CAREFUL: OVERLAP WITH INIT UI AND REPORT
		InitiateUi();
		StaminaRecTimer.Instance.Run();
		StartCoroutine(GoToMap());
	}
	
	private void OnEnable()
	{
		// Subscribing on enable and unsubscribing on disable means DBManager only refreshes the UI
		// while this controller is enabled.
		DBManager.Instance.dataUpdated += InitiateUi;
	}

	private void OnDisable()
	{
		DBManager.Instance.dataUpdated -=	InitiateUi;
	}
	#endregion
	
	#region UI Helper functions
	protected void InitiateUi()
	{
		// Assume input saved data is already written correctly.
		JSONObject playerData	= DBManager.Instance.GetPlayerData();
		
		playerName.text			= playerData ["nickname"].Str;
		currentLevel.text		= playerData ["level"].Number.ToString();
		// Shows total experience over DBManager's figure for the current level.
		currentExp.text			= playerData ["experience"].Number.ToString() + "/" + DBManager.Instance.GetPlayerExpToNext((int)playerData["level"].Number).ToString();
		// Current stamina is cast to int before display, so any fractional part is dropped.
		currentSp.text			= ((int)playerData["stamina_points"].Number).ToString() + "/" + playerData["max_stamina_points"].Number.ToString();
		gold.text				= playerData ["gold"].Number.ToString();
		magicStones.text		= playerData ["magic_stones"].Number.ToString();
		
		int level 				= (int)playerData["level"].Number;
		float expLeft 			= Mathf.Max(0f, 
				PlayerGrowthCalculator.getTotalEXPToNextLevel(level) - (int)playerData["experience"].Number);
		float expNeeded 		= PlayerGrowthCalculator.getAdditionalEXPToNextLevel(level);
		float untrimmedLevel	= PlayerGrowthCalculator.getUntrimmedLevelFromTotalEXP((int)playerData["experience"].Number);
		// The fractional part of the untrimmed level is the progress into the current level; for
		// example, 7.4 fills the bar to 0.4.
		float fraction			= untrimmedLevel - Mathf.FloorToInt(untrimmedLevel);
		
		expBar.fillAmount = fraction;
		
		expLeft					= (float)playerData["stamina_points"].Number;
		expNeeded				= (float)playerData["max_stamina_points"].Number;
		// The stamina bar fill is current over max; for example, 30 of 120 gives 0.25.
		fraction				= expLeft / expNeeded;
		
		spBar.fillAmount		= fraction;
	}
		
	/// <summary>
	/// Updates the Gold indicator in the Main header.
	/// </summary>
	/// <param name="amount">Amount of Gold.</param>
	public void UpdateGold(int amount) {
		gold.text = amount.ToString();
	}
	
	/// <summary>
	/// Updates the Magic Stone indicator in the Main header.
	/// </summary>
	/// <param name="amount">Amount of Magic Stones.</param>
	public void UpdateMagicStones(int amount) {
		magicStones.text = amount.ToString();
	}
	
	public void UpdateStamina(int current, int max) {
		currentSp.text = current.ToString() + "/" + max.ToString();
	}
	
	public void HideTopUiPart()
	{
		// The flag makes repeated hide calls play the exit animation only once, and Show plays the
		// enter animation only after a hide.
		if (!isTopUiHidden)
		{
			topPartAnims.Play("anim_topExit");
			isTopUiHidden = true;
		}
	}
	
	public void ShowTopUiPart()
	{
		if(isTopUiHidden)
		{
			if (topPartAnims != null) topPartAnims.Play("anim_topEnter");
			isTopUiHidden = false;
		}
	}
	
	public void HideBottomUiPart()
	{
		if (!isBottomUiHidden)
		{
			if (bottomPartAnims != null) bottomPartAnims.Play("anim_bottomExit");
			isBottomUiHidden = true;
		}
	}

	public void ShowBottomUiPart()
	{
		if(isBottomUiHidden)
		{
			bottomPartAnims.Play("anim_bottomEnter");
			isBottomUiHidden = false;
		}
	}
	#endregion

	#region Triggers
	protected virtual IEnumerator GoToMap()
	{
		// Turning on the initial toggle selects the starting tab; the half-second wait afterwards
		// does nothing more.
		initialToggle.value = true;
		yield return new WaitForSeconds(0.5f);
	}
	
	public void GoToTabbedScene(TabbedScene scene, float delay = 0, bool isVisualOnly = false)
	{
		// Determine which scene that we should go tow
		UIToggle toggle = toggleMap;
		
		switch (scene)
		{
			case TabbedScene.Map:
			{
				toggle = toggleMap;
				break;
			}
			case TabbedScene.Party:
			{
				toggle = toggleParty;
				break;
			}
			case TabbedScene.Mission:
			{
				toggle = toggleMission;
				break;
			}
			case TabbedScene.Summon:
			{
				toggle = toggleSummon;
				break;
			}
			case TabbedScene.Shop:
			{
				toggle = toggleShop;
				break;
			}
			case TabbedScene.Friend:
			{
				toggle = toggleFriend;
				break;
			}
			default:
			{
				Debug.Log("[MapController] Invalid tabbed scene! Did you forget to add it in GoToTabbedScene()?");
				break;
			}
		}
		
		StartCoroutine(DelayedToggle(toggle, delay, isVisualOnly));
	}
	
	private IEnumerator DelayedToggle(UIToggle toggle, float delay, bool isVisualOnly)
	{
		// Even a delay of 0 pushes the toggle to a later frame.
		yield return new WaitForSeconds(delay);
		
		// Set flag so that MainButtonToggle does not transit scene; a tab already on is not enabled
		// again, so it gets no flag
		toggle.transform.parent.transform.parent.GetComponent<MainButtonToggle>().nextIsVisualOnly = isVisualOnly && !toggle.value;
		toggle.value = true;
	}
	#endregion
}
