/*
 * Drives one monster entry in an NGUI list, keyed by boxId. It refreshes the lock icon, the new
 * marker and the level label from the save and database singletons. It also toggles clicking and
 * dragging, and on click plays a sound and opens the monster info panel. Awake fills in the button
 * and drag component from the same object when they are unset, so the drag methods rely on Awake
 * having run.
 */
using UnityEngine;

public class MonsterDataForContainer : MonoBehaviour
{
    public int boxId;
    public UIButton button;
    public UILabel disableLabel;
    public GameObject labelNew;
    public UILabel level;
    public MiniLockIconHelper lockIconHelper;

    private UIDragDropItem dragAndDropComponent;

    private bool _isClickable = true;
    private bool _isDraggable = true;

    /// <summary>
    /// Grey tint put on the button while dragging is disabled; EnableDrag restores white.
    /// </summary>
    private Color dragDisableColor = new Color(0.45f, 0.45f, 0.45f);
    private Color defaultColor = Color.white;

    void Awake()
    {
        if (button == null)
        {
            button = GetComponent<UIButton>();
        }

        if (dragAndDropComponent == null)
        {
            dragAndDropComponent = GetComponent<UIDragDropItem>();
        }
    }

    public void UpdateLock()
    {
        // With no save manager, the lock icon is left as it is.
        if (LocalSaveManager.Instance == null)
        {
            return;
        }
        
        if (LocalSaveManager.Instance.IsAllyBoxLocked(boxId))
        {
            lockIconHelper.Lock();
        }
        else
        {
            lockIconHelper.Unlock();
        }
    }

    public void UpdateNewStatus()
    {
        labelNew.SetActive(!LocalSaveManager.Instance.IsMonsterSeen(boxId));
    }

    public void UpdateLevel()
    {
        // A boxId of 0 leaves the level label untouched.
        if (boxId != 0)
        {
            AllyBoxData allyBoxData = DBManager.Instance.GetMonsterVariableData(boxId);
            int monsterId = allyBoxData.monster_id;
            // At max level the text is wrapped in NGUI colour tags and shows yellow, e.g. level 30
            // of a max of 30.
            if (allyBoxData.current_level == (int)DBManager.Instance.GetMonsterData(monsterId)["max_level"].Number)
            {
                level.text = "[ffff00]" + Localization.Get("LEVEL_ABBREVIATE") + " " + allyBoxData.current_level + "[-]";
            }
            else
            {
                level.text = Localization.Get("LEVEL_ABBREVIATE") + " " + allyBoxData.current_level;
            }
        }
    }

    public void EnableClick()
    {
        _isClickable = true;
    }

    public void DisableClick()
    {
        _isClickable = false;
    }

    public void DisableDrag(string reason)
    {
        _isDraggable = false;
        dragAndDropComponent.enabled = false;

        button.defaultColor = dragDisableColor;
        // Refreshes the button so the changed defaultColor is shown.
        button.UpdateColor(true, true);

        disableLabel.text = reason;
    }

    public void EnableDrag()
    {
        _isDraggable = true;
        dragAndDropComponent.enabled = true;

        button.defaultColor = defaultColor;
        button.UpdateColor(true, true);

        disableLabel.text = string.Empty;
    }

    /// <summary>
    /// Like EnableDrag, but sets the label to the given text instead of clearing it.
    /// </summary>
    public void EnableDrag(string optionalLabel)
    {
        dragAndDropComponent.enabled = true;
        _isDraggable = true;

        button.defaultColor = defaultColor;
        button.UpdateColor(true, true);

        disableLabel.text = optionalLabel;
    }

    public void OnClick()
    {
        // Clicks are ignored while disabled; the drag state has no effect on clicking.
        if (!_isClickable)
        { 
            return;
        }
        SoundManager.Instance.Play(SFX.UIButtonClickPositive);
        UIMonsterInfoHelper.Instance.UpdateUiAndShow(boxId, false);
    }

    public bool IsDraggable
    {
        get
        {
            return _isDraggable;
        }
    }
}
