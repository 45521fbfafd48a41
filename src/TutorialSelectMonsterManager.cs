/*
 * Drives the tutorial's name entry and starter monster selection as a chain of dialog callbacks:
 * two dialogs lead to the name window, a non-empty name triggers another dialog, and closing that
 * dialog opens the monster picker. Picking one of three monsters records its index, loads its
 * texture for the confirmation icon, slides the picker out to the confirmation window and lights a
 * magic circle element; cancelling slides back. Confirming passes the entered name and the chosen
 * MonsterPick to TutorialManager. The static Instance points at the most recently awakened object,
 * and TriggerAnimation maps trigger names to animations on the dialog.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialSelectMonsterManager : MonoBehaviour, ITriggerAnimation 
{
	public static TutorialSelectMonsterManager Instance;

    public List<AnimationToPlay> animationNameToPlay;
    public Animation tutorialDialogAnimation;

	public TutorialDialogHelper dialogHelper;

	public GameObject selectName;
	public GameObject confirmName;
	private string playerName;

    public UIInput nameInputField;
    public UILabel confirmNamePlayerLabel;

	public GameObject selectMonster;
	public GameObject confirmMonster;
	public int monsterSelected;

    public List<TutorialMonsterPickerHelper> pickerHelper;

    [SerializeField]
    private List<MonsterPick> monsterPicksId;

    // cache the slide elements
    [SerializeField]
    private WindowTransitionHandler windowEnterName;
    [SerializeField]
    private WindowTransitionHandler windowPicker;
    [SerializeField]
    private WindowTransitionHandler windowConfirmation;

    // magic circle animations
    [SerializeField]
    private MagicCircleAnimHandler magicCircleAnimHandler;

    // disabling world map 
    public NGUIWidgetEffect worldMapEffect;

	void Awake()
	{
		Instance = this;
		// TutorialManager is loaded additively when absent, so that OnClickConfirmCompanion later
		// finds TutorialManager.Instance.
		if (TutorialManager.Instance == null) 
		{
			Application.LoadLevelAdditive ("TutorialManager");
		}
	}

    private void Start()
    {
        if( ScreenFader.Instance != null )
            ScreenFader.Instance.FadeIn();

        // handle setup for each window that requires it
        for( int ndx = 0; ndx < pickerHelper.Count; ++ndx )
        {
            // The two lists are matched by index, so monsterPicksId needs at least as many entries
            // as pickerHelper; otherwise this throws ArgumentOutOfRangeException.
            pickerHelper[ndx].SetupPicker( monsterPicksId[ndx].leaderId );
        }

        QueuePreNameEntryTutorial();

        // Input is enabled only after the pickers are set up and the dialog chain has started.
        SceneManager.Instance.EnableAllInput();
    }

    /// <summary>
    /// from starts leaving at once and to enters after delay seconds, e.g. 0.5 makes the
    /// confirmation window begin half a second after the picker starts leaving.
    /// </summary>
    System.Collections.IEnumerator SwapWindows( WindowTransitionHandler from, WindowTransitionHandler to, float delay = 0.0f )
    {
        from.TransitionOut();
        yield return new WaitForSeconds(delay);
        to.TransitionIn();
    }


    void HandleDelayedConfirmCompanion()
    {

    }

    #region Section 0: Ask Name
    public void UpdatePlayerName() 
	{

        // Reads the label's text; only an exact empty string is rejected below, so a name of a
        // single space passes.
        playerName = nameInputField.label.text;
        Debug.Log("*" + playerName + "*");

        // don't accept empty string
        if (playerName == string.Empty)
            return;

        windowEnterName.TransitionOut();
        QueuePreUnitSelectTutorial();
    }
	#endregion

	#region Section 1: Pick Monster
	public void OnClickConfirmCompanion()
	{
		// monsterSelected indexes monsterPicksId and is 0 unless a SelectMonster method has set
		// it.
		TutorialManager.Instance.SelectMonsterCompleted(playerName, monsterPicksId[monsterSelected]);
	}
	public void ConfirmName()
	{
		confirmName.SetActive(false);
		selectMonster.SetActive(true);
	}
	public void CancelName()
	{
		confirmName.SetActive(true);
		selectMonster.SetActive(false);
	}
	public void RedoName()
	{
		selectName.SetActive(true);
		confirmName.SetActive( false );
		selectMonster.SetActive( false );
		confirmMonster.SetActive( false );
	}
	/// <summary>
	/// Indices 0, 1 and 2 pair with the Fire, Water and Plant circle elements.
	/// </summary>
	public void SelectMonster01()
	{
        monsterSelected = 0;
		MoveToConfirmMonster();
        StartCoroutine(SwapWindows(windowPicker, windowConfirmation, 0.5f));

        magicCircleAnimHandler.Activate(MagicCircleElement.Fire);
    }
	public void SelectMonster02()
	{
        monsterSelected = 1;
        MoveToConfirmMonster();
        StartCoroutine(SwapWindows(windowPicker, windowConfirmation, 0.5f));

        magicCircleAnimHandler.Activate(MagicCircleElement.Water);
    }
	public void SelectMonster03()
	{
        monsterSelected = 2;
        MoveToConfirmMonster();
        StartCoroutine(SwapWindows(windowPicker, windowConfirmation, 0.5f));

        magicCircleAnimHandler.Activate(MagicCircleElement.Plant);
    }

    public UITexture monsterConfirmIcon;

    IEnumerator DelayedMoveToConfirmMonster()
    {
        // fetch the only possible picked monster

        MonsterTextureBundle bundle = new MonsterTextureBundle();
        // The bundle is filled by the asset coroutine, so the texture is read only after that
        // coroutine finishes.
        yield return StartCoroutine(AssetBundleManager.Instance.GetMonsterTextureBundle(monsterPicksId[ monsterSelected ].leaderId, bundle));
        monsterConfirmIcon.mainTexture = bundle.dictionary;
    }
    public void MoveToConfirmMonster()
    {
        // Runs as a coroutine, so the icon may change after the window swap has already begun.
        StartCoroutine(DelayedMoveToConfirmMonster());
        // Move to confirm monster screen
    }
    public void ConfirmMonsterSelection()
    {
    }
    IEnumerator DisableWorldMap(float duration)
    {
        // Yielding null delays the fade by one frame.
        yield return null;

        worldMapEffect.FadeOut(duration);
    }
    public void CancelMonsterSelection()
    {
        StartCoroutine( SwapWindows( windowConfirmation, windowPicker, 0.5f ) );
        magicCircleAnimHandler.Revert();
        // The 0.45 second world map fade-out starts one frame after the 0.5 second window swap
        // begins.
        StartCoroutine(DisableWorldMap(0.45f));
    }
    #endregion

    public void TriggerAnimation(string triggerName)
    {
        string animName = string.Empty;
        // The first entry whose trigger matches wins.
        for (int x = 0; x < animationNameToPlay.Count; ++x)
        {
            if (triggerName == animationNameToPlay[x].triggerName)
            {
                animName = animationNameToPlay[x].animationName;
                break;
            }
        }

        // An unmatched trigger logs an error and falls back to the first entry; an empty list
        // would throw here.
        if (animName == string.Empty)
        {
            // default anim
            Debug.LogError("NO TRIGGER For " + triggerName);
            animName = animationNameToPlay[0].animationName;
        }

        tutorialDialogAnimation.Play(animName);
    }

    #region (pre-)tutorial
    void QueuePreNameEntryTutorial()
    {
        dialogHelper.gameObject.SetActive(true);
        // Each dialog call passes the next step as its callback: this one leads to ShowWorldMap,
        // then ShowNameEntryDialog.
        dialogHelper.ShowTutorialDialog(2, ShowWorldMap);
    }

    void ShowWorldMap()
    {

        // The world map fades in over 0.05 seconds, just before the second pre-name dialog.
        worldMapEffect.FadeIn(0.05f);
        dialogHelper.ShowTutorialDialog(2, ShowNameEntryDialog);
    }

    void ShowNameEntryDialog()
    {
        windowEnterName.TransitionIn();
    }

    void QueuePreUnitSelectTutorial()
    {
        // Reached only after a non-empty name, and leads to HidePreUnitSelectTutorial.
        dialogHelper.ShowTutorialDialog(2, HidePreUnitSelectTutorial);
    }

    void HidePreUnitSelectTutorial()
    {
        worldMapEffect.FadeOut(0.6f);
         
        // The dialog is hidden and the magic circle shown before the picker window slides in, so
        // the SelectMonster handlers can use the circle.
        dialogHelper.gameObject.SetActive(false);
        magicCircleAnimHandler.gameObject.SetActive(true);

        windowPicker.TransitionIn();
    }
    #endregion
}
