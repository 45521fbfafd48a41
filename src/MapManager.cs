/*
 * Drives the world map scene. On Start it either reloads static data or picks one popup (rate,
 * like or notification) before revealing newly unlocked areas and placing the avatar. Area and
 * event taps move the avatar and then open quest or event selection. Choices then flow through
 * helper selection and confirmation into GoToBattle, which asks the server to charge stamina
 * before loading the Battle scene. The fields areaId, eventId, questId, helperIndex and isEvent
 * hold the player's picks as shared state, so each must be set before GoToBattle reads them.
 */
using UnityEngine;
using System.Collections;
using Boomlagoon.JSON;

public class MapManager : MonoBehaviour {

	public static MapManager Instance;

	public GameObject questSelectGO;
	public GameObject helperSelectGO;
	public GameObject questConfirmationGO;
	public GameObject eventSelectGO;
	public GameObject eventQuestGO;

	public MultiWindowTransitionHandler windowQuestSelect;
	public MultiWindowTransitionHandler windowEventModeSelect;
	public MultiWindowTransitionHandler windowEventSelect;
	public WindowTransitionHandler windowInsufficientSP;

	public LoadOverlayScene loaderShopStamina;
	public LoadOverlayScene loaderNotification;
	public LoadOverlayScene loaderRateUs;
	public LoadOverlayScene loaderInvite;
	public LoadOverlayScene loaderLikeUs;

	public MapAvatar avatar;

	public GameObject effectNewLocation;

	/// <summary>
	/// Area 0 is the event area: EventAreaClicked and EventSelected_NoTransOut set it, and
	/// UpdateEventCount checks for it.
	/// </summary>
	public int areaId;
	public int eventId;
	public int questId;
	public int partyId;
	
	/// <summary>
	/// Index into DBManager.GetHelperData(), read by PlayerDataUpdateSuccess to build the helper
	/// for battle.
	/// </summary>
	public int helperIndex;
	
	public bool isEvent;
	
	public QuestConfirmation questConfirmation;
	
	[SerializeField]
	private Gui_startTransition transitionWorldMapTitle;

	public System.Collections.Generic.List<AreaButton> areaButtons = new System.Collections.Generic.List<AreaButton>();
	public System.Collections.Generic.List<AreaPathAnimHandler> areaPaths = new System.Collections.Generic.List<AreaPathAnimHandler>();

	protected bool __isTutorial;
	private bool __hasBattleStarted;
	/// <summary>
	/// Set when Start or OverlayHidden opens the notification overlay on its own, so that
	/// OverlayHidden runs DoMapSequence once that overlay closes.
	/// </summary>
	private bool __wasNotificationAuto;

	public GameObject freeMagicStoneButtonGO;
	public GameObject inviteOverlayBgGO;

	void Awake()
	{
		// The first instance wins; a later MapManager leaves Instance unchanged but is not
		// destroyed.
		if(Instance == null){
			Instance = this;
		}
	}

	public bool IsTutorial {
		get {
			return __isTutorial;
		}
	}

	protected virtual void Start(){

		__isTutorial = false;
		if (LocalSaveManager.Instance.HasFacebookMagicStoneClaimed() &&
		    LocalSaveManager.Instance.HasBeenRated()) {
			freeMagicStoneButtonGO.SetActive(false);
		}

		GA.API.Design.NewEvent(CustomDesignEvent.GenerateNavigationEvent(NavigationType.Map));
		// When static data must be refreshed, the map is laid out first and the rest of startup
		// waits on the reload callbacks.
		if(NetworkManager.Instance.IsRequiredToUpdateStaticData ()){
			InitLocationsView();
			ReloadStaticData();

		}else{
			
			// The rate and like popups are each shown at most once a day, and each returns early,
			// so DoMapSequence does not run on that start.
			if (LocalSaveManager.Instance.CheckBattleCount() == "rate") {
				//for rate us popup
				if (DBManager.Instance.GetTimeDifferenceToNow (LocalSaveManager.Instance.GetLastShowRateUsTimeStamp ()).TotalDays >= 1) {
					LocalSaveManager.Instance.UpdateLastShowRateUsTimeStamp ();
					InitLocationsView ();
					LocalSaveManager.Instance.IncreasedTotalBattleCount ();
					loaderRateUs.LoadOverlay ();
					LocalSaveManager.Instance.ResetBattleCount ();
					CheckAndDoPushPrompt ();
					return;
				}
			}
			if (LocalSaveManager.Instance.CheckBattleCount() == "like") {
				//for give us like popup
				if (DBManager.Instance.GetTimeDifferenceToNow (LocalSaveManager.Instance.GetLastShowLikeUsTimeStamp ()).TotalDays >= 1) {
					LocalSaveManager.Instance.UpdateLastShowLikeUsTimeStamp ();
					InitLocationsView ();
					loaderLikeUs.LoadOverlay();
					CheckAndDoPushPrompt ();
					return;
				}
			}

			// The notification overlay is shown once; DoMapSequence is deferred until
			// OverlayHidden sees it close.
			if (!LocalSaveManager.Instance.hasSeenNotification) {
				InitLocationsView ();
				__wasNotificationAuto = true;
				LocalSaveManager.Instance.hasSeenNotification = true;
				loaderNotification.LoadOverlay ();
			} else {
				DoMapSequence ();
			}
		}
		CheckAndDoPushPrompt ();

	}

	private void InitLocationsView()
	{
		// Indexes areaButtons by list position with lastVisitedArea, while InitAvatar looks
		// buttons up by areaId, so the list order must match the area ids.
		MapNavigationHelper.Instance.LookAt(areaButtons[LocalSaveManager.Instance.lastVisitedArea].transform.position, false);
		ForceShowVisibleLocations();
		InitAvatar();
	}

	private void OnClickOpenStore(GameObject go)
	{
		Application.OpenURL(Constants.storeUrl);
	}

	private void ReloadStaticDataSuccess(string data)
	{
		DBManager.Instance.SetupStaticData(data);
		// On a version mismatch, the OK button of the error window opens the store instead of
		// continuing.
		if(!DBManager.Instance.CheckClientServerGameVersion()){
			LoadingTransitionHandler.Instance.ShowOkErrorWindow(OnClickOpenStore, Constants.NetworkErrorUpdateTitleKey, Constants.NetworkErrorUpdateDescriptionKey);
		}else{
			UpdateAssetBundles();
		}
	}

	private void OnClickRetryCallback(GameObject go)
	{
		ReloadStaticData();
	}

	private void ReloadStaticDataFailed(string error)
	{
		// Retry calls ReloadStaticData again, so failures can loop until a load succeeds.
		LoadingTransitionHandler.Instance.ShowRetryErrorWindow(OnClickRetryCallback);
	}

	private void ReloadStaticData()
	{
		StartCoroutine(NetworkManager.Instance.GetStaticData(ReloadStaticDataSuccess, ReloadStaticDataFailed));
	}

	private void UpdateAssetBundles()
	{
		// Loads the GameUpdate scene additively only when no GameUpdateManager is already present.
		if(GameUpdateManager.Instance == null){
			Application.LoadLevelAdditive("GameUpdate");
		}
	}

	private void DoMapSequence(){
		//new areas exist?
		UpdateNewVisibleAreas();
		InitAvatar();
	}

	void OnEnable(){
		// Subscribing and unsubscribing in OnEnable and OnDisable keeps overlay events from
		// reaching a disabled manager.
		SceneManager.Instance.overlayHidden += OverlayHidden;
		SceneManager.Instance.overlayStarted += OverlayStarted;
	}

	void OnDisable(){
		SceneManager.Instance.overlayHidden -= OverlayHidden;
		SceneManager.Instance.overlayStarted -= OverlayStarted;
	}

	protected void OverlayHidden(){

		string activeOverlay = SceneManager.Instance.activeOverlay;

		// These overlays can change the party, box or stamina, so the capacity is checked again
		// and the map tab is reloaded.
		if (activeOverlay == "ExpandPartyOverlay" ||
		    activeOverlay == "FusionOverlay" ||
		    activeOverlay == "SellOverlay" ||
		    activeOverlay == "RecoverSpOverlay") {
			CheckCapacity();
			MainController.Instance.GoToTabbedScene(TabbedScene.Map,0.3f,true);
		} else if(activeOverlay == "NotificationOverlay" ||
		          activeOverlay == "LikeUsOverlay"){
			if(__wasNotificationAuto){
				__wasNotificationAuto = false;
				DoMapSequence();
			}
		}else if(activeOverlay == "RateUsOverlay" && 
		         !LocalSaveManager.Instance.hasSeenNotification){
			__wasNotificationAuto = true;
			LocalSaveManager.Instance.hasSeenNotification = true;
			loaderNotification.LoadOverlay ();
		}
	}

	protected void OverlayStarted(){
	}

	private void CheckCapacity(){
		if(DBManager.Instance.isMonsterBoxFull()){
			CapacityFullManager.Instance.Show();
		}
	}
	
	protected virtual void ShowQuestSelection(){
		UpdateEventCount();
		windowQuestSelect.TransitionIn();
		CheckCapacity();


	}

	private void UpdateEventCount()
	{
		// Opening selection on the event area records the current event count as seen, which
		// refreshes the notification counter.
		if (areaId == 0) {
			LocalSaveManager.Instance.SaveSeenEventsCount(DBManager.Instance.GetEventsCount());
			NotificationCounterManager.Instance.UpdateNow ();
		}
	}

	public void EventAreaClicked(){

		int prevId = areaId;
		areaId = 0;
		isEvent = true;
		// A different area means the avatar moves first; MoveAvatarAndShowQuestSelection then
		// opens event selection because isEvent is set.
		if(prevId != areaId){
			StartCoroutine(MoveAvatarAndShowQuestSelection(prevId, areaId));
		}else{
			// The tutorial shows the window at once; otherwise a 0.5 s pan to the area comes
			// first.
			if (__isTutorial) {
				ShowEventSelection();
			} else {
				StartCoroutine(DelayedShowEventSelection(0.5f));
			}
		}
	}

	public void ShowEventSelection(){
		CheckCapacity();
		eventSelectGO.SetActive (true);
	}

	
	public void EventSelected(int eventId){

		Debug.Log("EVENT SELECTED "+eventId);
		this.eventId = eventId;
		windowEventSelect.TransitionOut();
		ShowEventQuest();
	}


	public void EventSelected_NoTransOut(int eventId){
		
		Debug.Log("EVENT SELECTED "+eventId);
		this.eventId = eventId;
		int prevId = areaId;
		areaId = 0; //special area where you do events
		isEvent = true;
		if(prevId != areaId){
			StartCoroutine(MoveAvatarToNewID(prevId, areaId));
		}else{
			//normal path
			StartCoroutine(DelayedShowEvent(0.5f));
		}
	}

	public void ShowEventQuest(){
		Debug.Log ("EVENT QUEST SHOWED");
		eventQuestGO.SetActive(true);
	}
	
	public void EventQuestSelected(int eventQuestId){
		questId = eventQuestId;
		windowEventModeSelect.TransitionOut();
		GoToHelperSelection();
	}

	
	public virtual void AreaClicked(int areaId){
		
		Debug.Log (areaId.ToString("D2"));
		isEvent = false;
		int prevId = this.areaId;
		this.areaId = areaId;
		if(prevId != areaId){
			StartCoroutine(MoveAvatarAndShowQuestSelection(prevId, areaId));
		}else{
			if (__isTutorial) {
				ShowQuestSelection ();
			} else {
				StartCoroutine (DelayedShowQuestSelection (0.5f));
			}
		}

	}
	
	public void QuestClicked(int questId){
		
		this.questId = questId;
	}
	
	public void FriendHelperSelected(int helperIndex){
		
		this.helperIndex = helperIndex;
	}
	
	public void ShowInsufficientSPWindow(){
		windowInsufficientSP.TransitionIn();
	}
	
	public void HideInsufficientSPWindow(){
		windowInsufficientSP.TransitionOut();
	}
	
	public void HideQuestSelectWindow(){
		windowQuestSelect.TransitionOut();
	}
	
	public void GoToShop(){
		HideInsufficientSPWindow();
		loaderShopStamina.LoadOverlay();
		MainController.Instance.GoToTabbedScene(TabbedScene.Shop,0.5f,true);
	}
	
	public void GoToQuestSelection(){
		windowQuestSelect.TransitionIn();
	}
	
	public virtual void GoToHelperSelection(){

		// The helper list is fetched only when marked stale; PlayerDataUpdateSuccess marks it
		// stale whenever a battle starts.
		if(LocalSaveManager.Instance.NeedToUpdateHelper()){
			StartCoroutine(NetworkManager.Instance.GetHelperData(HelperDataUpdateSuccess, HelperDataUpdateFailed));
		}else{
			helperSelectGO.SetActive(true);
			SceneManager.Instance.EnableAllInput();
		}



	}

	protected virtual void EnableHelper(){
		helperSelectGO.SetActive(true);
		SceneManager.Instance.EnableAllInput();
	}

	protected virtual void HelperDataUpdateSuccess(string helperData)
	{

		// The stale flag is cleared before the helper UI is enabled, so reopening helper selection
		// skips the fetch.
		LocalSaveManager.Instance.ChangeNeedToUpdateHelperStatus(false);
		EnableHelper();
		DBManager.Instance.UpdateHelperData(helperData);
	}

	protected virtual void HelperDataUpdateFailed(string error)
	{

		LoadingTransitionHandler.Instance.ShowOkErrorWindow();

		// After a failed fetch, the event or quest selection window is reopened according to
		// isEvent.
		if (isEvent) {
			ShowEventSelection();
		} else {
			ShowQuestSelection();
		}


	}

	
	public void GoToQuestConfirmation(){
		
		questConfirmationGO.SetActive(true);
		// The quest confirmation reuses the helper picked through FriendHelperSelected.
		questConfirmation.SetMonstersUi(helperIndex);
	}
	
	/// <summary>
	/// __hasBattleStarted blocks a second tap from sending a second battle request. The failure
	/// callback and a refused reply reset it; success leaves the scene.
	/// </summary>
	public void GoToBattle(){
		if(__hasBattleStarted){
			return;
		}
		__hasBattleStarted = true;
		SceneManager.Instance.DisableAllInput();

		// The battle id is looked up from (eventId, questId) for events or from (areaId, questId)
		// for quests, and sent under a matching data key.
		if(isEvent){
			StartCoroutine(NetworkManager.Instance.UpdatePlayerDataBeforeEnterBattle(DBManager.Instance.GetEventQuestId(eventId, questId), "event_data", PlayerDataUpdateSuccess, PlayerDataUpdateFailed));
		}else{
			StartCoroutine(NetworkManager.Instance.UpdatePlayerDataBeforeEnterBattle(DBManager.Instance.GetQuestId(areaId, questId), "quest_data", PlayerDataUpdateSuccess, PlayerDataUpdateFailed));
		}
	
	}

	/// <summary>
	/// A reply whose status is not 200 is treated as not enough stamina. Input comes back on and
	/// the battle flag is cleared, so a later tap on this map can start the battle.
	/// </summary>
	protected virtual void PlayerDataUpdateSuccess(string data){
		JSONObject jsonResponse = JSONObject.Parse(data);
		if((int)jsonResponse["status"].Number != 200){
			__hasBattleStarted = false;
			SceneManager.Instance.EnableAllInput();
			ShowInsufficientSPWindow ();
			return;
		}

		// Marks the helper list stale so the next helper selection fetches it again.
		LocalSaveManager.Instance.ChangeNeedToUpdateHelperStatus(true);

		DBManager.Instance.UpdatePlayerDataStamina(data);
		if(isEvent){
			BattlePersistentData.Instance.SetBattleId(eventId, questId);
		}else{
			BattlePersistentData.Instance.SetBattleId(areaId, questId);
		}
		BattlePersistentData.Instance.partyId = partyId;
		BattlePersistentData.Instance.isEvent = isEvent;
		JSONObject helperData = DBManager.Instance.GetHelperData()[helperIndex].Obj;
		// A monster_id of 0 is replaced with 1 in the helper object before the values are copied
		// into FriendHelperData.
		if((int)helperData["monster_id"].Number == 0){
			helperData["monster_id"] = new JSONValue(1);
		}
		FriendHelperData.Instance.SetData(
			(int)helperData["player_id"].Number, 
			helperData["player_name"].Str,
			(int)helperData["current_level"].Number, 
			helperData["is_friend"].Boolean,
			(int)helperData["monster_id"].Number, 
			(int)helperData["monster_level"].Number, 
			(int)helperData["extra_hp"].Number, 
			(int)helperData["extra_attack"].Number, 
			(int)helperData["extra_speed"].Number, 
			(int)helperData["extra_luck"].Number
		);
		StartCoroutine(NetworkManager.Instance.UpdateHelperUsed((int)helperData["player_id"].Number));
		SoundManager.Instance.FadeOutCurrentBGM();
		ScreenFader.Instance.FadeOut();
		// Passes 1/fadeSpeed along with the scene name to pair the load with the fade; for
		// example, a fadeSpeed of 2 gives 0.5.
		SceneManager.Instance.LoadScene("Battle", 1.0f/ScreenFader.Instance.fadeSpeed);
	}

	private void PlayerDataUpdateFailed(string error){

		// Clearing the flag and restoring input lets the player tap GoToBattle again after the
		// error.
		__hasBattleStarted = false;
		SceneManager.Instance.EnableAllInput();
		LoadingTransitionHandler.Instance.ShowOkErrorWindow();
	}
	
	private void ConsumeSPNeeded(){
		DBManager.Instance.AddStamina(-DBManager.Instance.GetStaminaCost(areaId, questId));
	}

	protected void InitAvatar(){
		// Clamps the saved area to the completed stage count; for example, saved area 5 with 3
		// completed stages puts the avatar on area 3. First throws if no button has that areaId.
		int lastArea = LocalSaveManager.Instance.lastVisitedArea;
		int completedQuests = DBManager.Instance.CompletedStagesCount();
		lastArea = lastArea > completedQuests ? completedQuests : lastArea;
		areaId = lastArea;
		AreaButton area = System.Linq.Enumerable.First(areaButtons, (AreaButton o) => o.areaId == lastArea);

		// The tutorial skips the instant camera jump.
		if(!__isTutorial){
			MapNavigationHelper.Instance.LookAt (area.transform.position, true);
		}
		avatar.StartArea(area);
	}

	
	private IEnumerator DelayedShowQuestSelection(float delay){
		SceneManager.Instance.DisableAllInput();
		// Tweens the camera to the current area, waits, opens the window and only then restores
		// input.
		MapNavigationHelper.Instance.LookAt(System.Linq.Enumerable.First(areaButtons, (AreaButton o) => o.areaId == areaId).transform.position);
		yield return new WaitForSeconds(delay);
		ShowQuestSelection();
		SceneManager.Instance.EnableAllInput();
	}

	private IEnumerator DelayedShowEventSelection(float delay){
		SceneManager.Instance.DisableAllInput();
		MapNavigationHelper.Instance.LookAt(System.Linq.Enumerable.First(areaButtons, (AreaButton o) => o.areaId == areaId).transform.position);
		yield return new WaitForSeconds(delay);
		ShowEventSelection();
		SceneManager.Instance.EnableAllInput();
	}

	private IEnumerator DelayedShowEvent(float delay){
		SceneManager.Instance.DisableAllInput();
		MapNavigationHelper.Instance.LookAt(System.Linq.Enumerable.First(areaButtons, (AreaButton o) => o.areaId == areaId).transform.position);
		yield return new WaitForSeconds(delay);
		ShowEventQuest();
		SceneManager.Instance.EnableAllInput();
	}

	private IEnumerator MoveAvatarAndShowQuestSelection(int prevId, int newId){
		SceneManager.Instance.DisableAllInput();
		AreaButton area = System.Linq.Enumerable.First(areaButtons, (AreaButton o) => o.areaId == newId);
		// The target is saved before the avatar moves, so a restart resumes there.
		LocalSaveManager.Instance.SaveLastVisitedArea(newId);
		if(!__isTutorial){
			// The camera first pans to the area being left (outside the tutorial), and 0.5 s
			// passes before the avatar moves.
			MapNavigationHelper.Instance.LookAt(System.Linq.Enumerable.First(areaButtons, (AreaButton o) => o.areaId == prevId).transform.position);
			yield return new WaitForSeconds(0.5f);
		}

		// Ids more than one apart teleport (for example 1 to 4); neighbours run (for example 2 to
		// 3).
		if(Mathf.Abs(prevId - newId) > 1){
			avatar.TeleportTo(area);
		}else{
			avatar.RunTo(area);
		}
		// One second for the movement before the selection window opens.
		yield return new WaitForSeconds(1);
		if (isEvent) {
			ShowEventSelection();
		} else {
			ShowQuestSelection ();
		}
		SceneManager.Instance.EnableAllInput();
	}

	private IEnumerator MoveAvatarToNewID(int prevId, int newId){
		// Same movement as MoveAvatarAndShowQuestSelection, but without the camera pan, and it
		// ends on the event quest list.
		SceneManager.Instance.DisableAllInput();
		AreaButton area = System.Linq.Enumerable.First(areaButtons, (AreaButton o) => o.areaId == newId);
		LocalSaveManager.Instance.SaveLastVisitedArea(newId);
		if(Mathf.Abs(prevId - newId) > 1){
			avatar.TeleportTo(area);
		}else{
			avatar.RunTo(area);
		}
		yield return new WaitForSeconds(1);
		ShowEventQuest();
		SceneManager.Instance.EnableAllInput();
	}

	protected void  ForceShowVisibleLocations(){
		// At least one area is always shown. Each area after the first also gets its incoming path
		// filled; for example, 3 visible areas show buttons 0 to 2 and paths 0 and 1.
		int stagesVisible = Mathf.Max(1, LocalSaveManager.Instance.VisibleAreasCount());

		for(int ctr=0;ctr<stagesVisible;ctr++){
			areaButtons[ctr].gameObject.SetActive(true);
			if(ctr>0){
				areaPaths[ctr-1].ForceFullPath();
			}
		}
	}

	protected void UpdateNewVisibleAreas(){
		StartCoroutine(DelayedShowNewAreas());
	}

	protected virtual IEnumerator DelayedShowNewAreas(){
		// Areas unlocked by completed stages beyond those already saved as visible are revealed
		// with an animation, one at a time.
		int stagesUnlocked = DBManager.Instance.CompletedStagesCount();
		int visibleAreas = Mathf.Max(1,LocalSaveManager.Instance.VisibleAreasCount());
		
		areaButtons[0].gameObject.SetActive(true);
		
		// Input stays off for the whole reveal and is turned back on at the end.
		SceneManager.Instance.DisableAllInput();
		for(int ctr=1;ctr<visibleAreas;ctr++){
			areaButtons[ctr].gameObject.SetActive(true);
			areaPaths[ctr-1].ForceFullPath();
		}

		// For example, 2 visible areas and 4 completed stages reveal buttons 2 and 3, filling
		// paths 1 and 2.
		if(stagesUnlocked > visibleAreas){
			BattlePersistentData.Instance.hasEngagedBattle = false;
			for(int ctr=visibleAreas;ctr<stagesUnlocked;ctr++){
				// Each area is saved as visible before its animation plays.
				LocalSaveManager.Instance.SaveVisibleArea(areaButtons[ctr].areaId);
				if(ctr > 0){
					areaPaths[ctr-1].DoPathFill();
					// Waits 1/speed seconds for the path fill; a speed of 0.5 waits 2 s.
					yield return new WaitForSeconds(1.0f/areaPaths[ctr-1].speed);
				}
				if(!__isTutorial){
					MapNavigationHelper.Instance.LookAt(areaButtons[ctr].transform.position, false);
					yield return new WaitForSeconds(0.3f);
				}
				areaButtons[ctr].gameObject.SetActive(true);
				// Waits a frame after activation before the effect spawns; the effect is placed
				// one unit nearer on z than the button.
				yield return new WaitForEndOfFrame();
				Instantiate(effectNewLocation, areaButtons[ctr].transform.position + new Vector3(0, 0, -1), Quaternion.identity);
				areaButtons[ctr].Icon.DoNewLocation();
				yield return new WaitForSeconds(3);
				if(!__isTutorial){
					// Outside the tutorial, the new area is clicked for the player, which moves
					// the avatar and opens quest selection.
					AreaClicked(areaButtons[ctr].areaId);
					transitionWorldMapTitle.TransitionExit();
					yield return new WaitForSeconds(2);
				}
			}
		}else{
			// With no new areas, a return from battle reopens the selection for the battle's area
			// or event, and the flag is cleared so this happens once.
			if(BattlePersistentData.Instance.hasEngagedBattle){
				Debug.Log ("Engaged battle previously...");
				
				BattlePersistentData.Instance.hasEngagedBattle = false;
				
				transitionWorldMapTitle.TransitionExit();
				if(BattlePersistentData.Instance.isEvent){
					eventId = BattlePersistentData.Instance.areaId;
					EventAreaClicked();
				}else{
					areaId = BattlePersistentData.Instance.areaId;
					ShowQuestSelection();
				}
			}
		}
		
		SceneManager.Instance.EnableAllInput();
	}

	void InviteOverlayHidden(){
		// A one-shot handler: it removes itself on the first overlay-hidden event after
		// ShowInviteOverlay.
		SceneManager.Instance.overlayHidden -= InviteOverlayHidden;

		inviteOverlayBgGO.SetActive(false);
		// Hides the free stone button once both the Facebook claim and the rating are done, the
		// same check Start makes.
		if (LocalSaveManager.Instance.HasFacebookMagicStoneClaimed() &&
		    LocalSaveManager.Instance.HasBeenRated()) {
			freeMagicStoneButtonGO.SetActive(false);
		}
	}

	public void ShowInviteOverlay(){

		inviteOverlayBgGO.SetActive(true);
		SceneManager.Instance.overlayHidden += InviteOverlayHidden;
		loaderInvite.LoadOverlay();
	}

	public void OnApplicationPause(bool isPaused)
	{
		// On resume the push prompt is checked again.
		if(!isPaused){
			CheckAndDoPushPrompt();
		}
	}

	private void CheckAndDoPushPrompt(){
		// Registers for push only outside the tutorial and once tutorial step 1 is in the
		// completed list.
		if (!__isTutorial && LocalSaveManager.Instance.tutorialCompleted.Contains (1)) {
			App42PushManager.Instance.RegisterForPush();
		}
	}
}
