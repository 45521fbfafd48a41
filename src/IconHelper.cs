/*
 * Drives one monster icon cell. Each SetUi variant fills in the texture and id, and some also set
 * the lock badge, new label and level from the asset bundle, local save and database managers. The
 * variants also switch the collider so empty cells ignore clicks. Clicks open monster info only
 * after SetClickable(true).
 */
using UnityEngine;

public class IconHelper : MonoBehaviour {

	/// <summary>
	/// The icon texture.
	/// </summary>
	public UITexture icon;

	/// <summary>
	/// The monster id, usually near empty frames.
	/// </summary>
	public UILabel idLabel;

	/// <summary>
	/// The monster level.
	/// </summary>
	public UILabel level;
	
	/// <summary>
	/// The empty icon texture, usually a frame without image.
	/// </summary>
	public Texture emptyFrame;
	/// <summary>
	/// Holds either a monster id or a box id, depending on which setter ran last; lookups and
	/// clicks use it.
	/// </summary>
	public int id;

	public MiniLockIconHelper lockIconHelper;
	public GameObject labelNew;

	/// <summary>
	/// False by default, so OnClick does nothing until it is enabled.
	/// </summary>
	private bool _isClickable;

	public void SetUiForDictionary (int monsterId, bool isAcquired)
	{
		if (isAcquired) {
			icon.mainTexture = AssetBundleManager.Instance.GetMonsterIcon (monsterId);
			collider.enabled = true;
		} else {
			icon.mainTexture = emptyFrame;
			collider.enabled = false;
		}

		idLabel.text = monsterId.ToString ();
		id = monsterId;
	}

	public void SetUiForAllyBox (int monsterId)
	{
		icon.mainTexture = AssetBundleManager.Instance.GetMonsterIcon (monsterId);
		collider.enabled = true;

		// The lock, new-label and level lookups read the id field, not monsterId, so AssignBoxId
		// should run first.
		if (LocalSaveManager.Instance.IsAllyBoxLocked (id)) {
			lockIconHelper.Lock ();
		}
		else {
			lockIconHelper.Unlock ();
		}

		labelNew.SetActive (!LocalSaveManager.Instance.IsMonsterSeen (id));

		level.text = "LV " + DBManager.Instance.GetMonsterVariableData (id).current_level;
		level.transform.parent.gameObject.SetActive (true);
	}
	
	public void SetUi (string imagePath, string id)
	{
		// An empty path means an unfilled slot, so the cell shows the frame and clicks are turned
		// off.
		if (imagePath == string.Empty) {
			icon.mainTexture = emptyFrame;
			collider.enabled = false;
		} else {
			icon.mainTexture = Resources.Load<Texture>(imagePath);
			collider.enabled = true;
		}

		idLabel.text = id;
		// int.Parse throws if the text is not a whole number; "12" gives 12.
		this.id = int.Parse (id);
	}

	public void SetUi (string imagePath)
	{
		icon.mainTexture = Resources.Load<Texture>(imagePath);
		
		if (LocalSaveManager.Instance.IsAllyBoxLocked (id)) {
			lockIconHelper.Lock ();
		}
		else {
			lockIconHelper.Unlock ();
		}
		
		labelNew.SetActive (!LocalSaveManager.Instance.IsMonsterSeen (id));
		
		level.text = "LV " + DBManager.Instance.GetMonsterVariableData (id).current_level;
		level.transform.parent.gameObject.SetActive (true);
	}

	public void SetUiGeneric (string imagePath)
	{
		icon.mainTexture = Resources.Load<Texture>(imagePath);
	}

	public void SetUiGeneric (int monsterId)
	{
		icon.mainTexture = AssetBundleManager.Instance.GetMonsterIcon (monsterId);
	}

	public void SetEmpty()
	{
		icon.mainTexture = emptyFrame;
	}

	public void AssignBoxId(int boxId) {
		id = boxId;
	}

	public void DisableCollider () {
		collider.enabled = false;
	}

	public void SetClickable(bool clickable) {
		_isClickable = clickable;
	}
	
	/// <summary>
	/// Shows monster info for the stored id, but only when the cell is clickable.
	/// </summary>
	public void OnClick() {
		if (_isClickable) {
			Debug.Log ("Icon Helper Clicked");
			MonsterBoxManager.Instance.ShowMonsterInfo(id);
		}
	}
}
