/*
 * Main-menu controller for the tutorial that picks the next step from saved completion ids and
 * highlights one menu button at a time. Awake replaces an older controller and adds the
 * TutorialManager scene if it is missing. Start waits for that scene, then runs
 * CheckTutorialStatus. Each highlight coroutine waits, enables one button collider, raises its
 * UIPanel depth to 9, shows blackBg and places the arrow; the matching On*Pressed handler undoes
 * this and sets depth 7. The other tutorial managers reach it by casting MainController.Instance
 * and use arrowTransform, blackBg and the arrow methods.
 */
using UnityEngine;
using System.Collections;

public class TutorialMainController : MainController {
	/// <summary>
	/// A single arrow shared by every tutorial screen; they position it through SetArrow or by
	/// setting the transform directly.
	/// </summary>
	public Transform arrowTransform;
	public BoxCollider mapCollider;
	public BoxCollider partyCollider;
	public BoxCollider missionCollider;
	public BoxCollider summonCollider;
	public BoxCollider shopCollider;
	public BoxCollider friendCollider;

	public GameObject blackBg;

	private bool isMissionTutorial = true;
	private bool isPartyTutorial ;

	[SerializeField]
	private TutorialDialogHelper dialogHelper;

	protected override void Awake() {
		// A header left from an earlier TutorialMain gives way to this one, which goes on with the steps.
		if (Instance != null && Instance != this) {
			Destroy(Instance.gameObject);
			Instance = null;
		}
		base.Awake();

		// Loading the scene additively keeps this menu scene loaded. CheckTutorialStatusOnceLoaded
		// waits for the new Instance to appear.
		if (TutorialManager.Instance == null) {
			Application.LoadLevelAdditive ("TutorialManager");
		}
	}
	// Use this for initialization
	protected override void Start () {
		SoundManager.Instance.Play (BGM.Main, true, true);
		ScreenFader.Instance.FadeIn ();
		InitiateUi ();
		StartCoroutine(CheckTutorialStatusOnceLoaded());
	}

	// The TutorialManager scene that Awake adds comes in a frame later.
	IEnumerator CheckTutorialStatusOnceLoaded()
	{
		while (TutorialManager.Instance == null) {
			yield return null;
		}
		CheckTutorialStatus();
	}

	/// <summary>
	/// Input stays disabled from here until ShowArrowAtMissionButton turns it back on, after dialog
	/// 2 closes.
	/// </summary>
	IEnumerator QueueMissionRewardDialog()
	{
		SceneManager.Instance.DisableAllInput();
		blackBg.SetActive(false);
		initialToggle.value = true;
		yield return new WaitForSeconds(1f);
		dialogHelper.gameObject.SetActive(true);
		Debug.Log("Showing mission reward dialog...");
		dialogHelper.ShowTutorialDialog(2, ShowMissionTutorial);
	}

	/// <summary>
	/// Checks the saved steps in a fixed order and runs only the first one missing. Example: with
	/// steps 3, 4 and 5 saved but not 7, it queues the mission reward dialog. If both 7 and 8 are
	/// saved, it calls EndTutorial.
	/// </summary>
	void CheckTutorialStatus()
	{
		// If either fusion (3) or evolution (4) is missing, control goes back to the party button,
		// where TutorialPartyManager runs those steps.
		if (!TutorialManager.Instance.IsFusionTutorialCompleted() || !TutorialManager.Instance.IsEvolutionTutorialCompleted()){
			ShowPartyTutorial();
		}
		else if (!LocalSaveManager.Instance.tutorialCompleted.Contains(5)){
			ShowTutorialMap();
		}
		else if (!LocalSaveManager.Instance.tutorialCompleted.Contains(7)){
			StartCoroutine(QueueMissionRewardDialog());
		}
		else if (!LocalSaveManager.Instance.tutorialCompleted.Contains(8)){
			ShowSummonTutorial();
		}
		else
		{
			EndTutorial();
		}
	}

	IEnumerator ShowArrowAtTeamUpButton()
	{
		yield return new WaitForSeconds(1.2f);
		partyCollider.GetComponent<UIPanel>().depth = 9;
		partyCollider.enabled = true;
		arrowTransform.eulerAngles = new Vector3(0f, 0f, 180f);
		arrowTransform.position = new Vector3(partyCollider.transform.position.x, partyCollider.transform.position.y);
		arrowTransform.AddLocalPositionY(230f);
		arrowTransform.gameObject.SetActive(true);
	}

	IEnumerator ShowArrowAtPartyButton()
	{
		yield return new WaitForSeconds(1.2f);
		partyCollider.GetComponent<UIPanel>().depth = 9;
		partyCollider.enabled = true;
		arrowTransform.eulerAngles = new Vector3(0f, 0f, 180f);
		arrowTransform.position = new Vector3(partyCollider.transform.position.x, partyCollider.transform.position.y);
		arrowTransform.AddLocalPositionY(230f);
		arrowTransform.gameObject.SetActive(true);
	}

	public void ShowPartyTutorial()
	{
		StartCoroutine(ShowArrowAtPartyButton());
	}


	/// <summary>
	/// blackBg is shown at once, before the 1.2 s wait, while the arrow and collider appear only
	/// after it.
	/// </summary>
	IEnumerator ShowArrowAtMapButton()
	{
		blackBg.SetActive(true);
		yield return new WaitForSeconds(1.2f);
		mapCollider.GetComponent<UIPanel>().depth = 9;
		mapCollider.enabled = true;
		arrowTransform.eulerAngles = new Vector3(0f, 0f, 180f);
		arrowTransform.position = new Vector3(mapCollider.transform.position.x, mapCollider.transform.position.y);
		arrowTransform.AddLocalPositionY(230f);
		EnableArrow();
	}

	public void ShowTutorialMap()
	{
		StartCoroutine(ShowArrowAtMapButton());
	}

	IEnumerator ShowArrowAtMissionButton()
	{
		// Re-enables the input that QueueMissionRewardDialog turned off.
		SceneManager.Instance.EnableAllInput();
		dialogHelper.gameObject.SetActive(false);
		blackBg.SetActive(true);
		yield return new WaitForSeconds(1.2f);
		missionCollider.GetComponent<UIPanel>().depth = 9;
		missionCollider.enabled = true;
		SetArrow(missionCollider.transform.position, new Vector3(0f, 230f), 180f);
		EnableArrow();
	}

	public void ShowMissionTutorial()
	{
		StartCoroutine(ShowArrowAtMissionButton());
	}

	public void ShowSummonTutorial()
	{
		StartCoroutine(ShowArrowAtSummonButton());
	}

	IEnumerator ShowArrowAtSummonButton()
	{
		blackBg.SetActive(true);
		yield return new WaitForSeconds(1.2f);
		summonCollider.GetComponent<UIPanel>().depth = 9;
		summonCollider.enabled = true;
		SetArrow(summonCollider.transform.position, new Vector3(0f, 230f), 180f);
		EnableArrow();
	}

	/// <summary>
	/// Saves step 8 and checks the status again. If the earlier steps are saved, that check reaches
	/// EndTutorial.
	/// </summary>
	public void OnSummonPressed()
	{
		blackBg.SetActive(false);
		summonCollider.GetComponent<UIPanel>().depth = 7;
		summonCollider.enabled = false;
		arrowTransform.gameObject.SetActive(false);
		LocalSaveManager.Instance.UpdateTutorialCompletion(8);
		CheckTutorialStatus();
	}

	/// <summary>
	/// Clears the highlight but saves no step. The party steps are saved by TutorialPartyManager
	/// and the fusion screen.
	/// </summary>
	public void OnPartyPressed()
	{
		blackBg.SetActive(false);
		partyCollider.GetComponent<UIPanel>().depth = 7;
		partyCollider.enabled = false;
		arrowTransform.gameObject.SetActive(false);
	}

	public void OnMissionPressed()
	{
		blackBg.SetActive(false);
		missionCollider.GetComponent<UIPanel>().depth = 7;
		missionCollider.enabled = false;
		arrowTransform.gameObject.SetActive(false);
	}

	public void OnMapPressed()
	{
		blackBg.SetActive(false);
		mapCollider.GetComponent<UIPanel>().depth = 7;
		mapCollider.enabled = false;
		arrowTransform.gameObject.SetActive(false);
	}

	public void EndTutorial()
	{
		StartCoroutine(DelayedEndTutorial());
	}

	/// <summary>
	/// Waits 1/fadeSpeed seconds (0.5 s for a fadeSpeed of 2) after starting the fade, then loads
	/// Main and destroys this controller.
	/// </summary>
	IEnumerator DelayedEndTutorial()
	{
		ScreenFader.Instance.FadeOut();
		yield return new WaitForSeconds(1f / ScreenFader.Instance.fadeSpeed);
		SceneManager.Instance.LoadScene("Main");
		Destroy(gameObject);
	}

	/// <summary>
	/// Sets a z rotation of rotZ, moves the arrow to the world position, then applies the offset
	/// through OffsetLocalPosition.
	/// </summary>
	public void SetArrow(Vector3 position, Vector3 offset, float rotZ)
	{
		arrowTransform.eulerAngles = new Vector3(0f, 0f, rotZ);
		arrowTransform.position = position;
		arrowTransform.OffsetLocalPosition(offset);
	}

	public void SetArrow(Vector3 position, float rotZ)
	{
		arrowTransform.eulerAngles = new Vector3(0f, 0f, rotZ);
		arrowTransform.position = position;
	}

	/// <summary>
	/// Same as the three-argument form with rotation 0.
	/// </summary>
	public void SetArrow(Vector3 position, Vector3 offset)
	{
		SetArrow(position, offset, 0f);
	}

	public void SetArrow(Vector3 position)
	{
		arrowTransform.eulerAngles = new Vector3(0f, 0f, 0f);
		arrowTransform.position = position;
	}

	public void EnableArrow()
	{
		arrowTransform.gameObject.SetActive(true);
	}

	public void DisableArrow()
	{
		arrowTransform.gameObject.SetActive(false);
	}
}
