using UnityEngine;

public class ClearData : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Resets the local save first, then the battle snapshot, so neither survives a reset of the
	/// other.
	/// </summary>
	public void ClearLocalData(){
		LocalSaveManager.Instance.ResetData ();
		BattleSnapShotManager.Instance.Reset ();
		Debug.Log("Local data reset!");
	}
	
}
