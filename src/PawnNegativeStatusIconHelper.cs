using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The negative status icon over a pawn. statusIcons holds one icon per NegativeStatus value, in
/// the enum's order; a pawn shows one status at a time.
/// </summary>
public class PawnNegativeStatusIconHelper : MonoBehaviour {

	[SerializeField]
	private List<GameObject> statusIcons;

	public void Inflict(NegativeStatus status) {
		Expire();

		int index = (int)status;
		if (index < statusIcons.Count) {
			statusIcons[index].SetActive(true);
		}
		else {
			Debug.Log("[PawnNegativeStatusIconHelper] No icon for status " + status);
		}
	}

	public void Expire() {
		for (int i = 0; i < statusIcons.Count; i++) {
			statusIcons[i].SetActive(false);
		}
	}
}
