using UnityEngine;
using System;

/// <summary>
/// One stat line: the base value, and beside it the extension (the box's extra points) as "+n".
/// With no extension, or one that rounds to nothing, only the base value shows.
/// </summary>
public class StatsExtensionSwapHandler : MonoBehaviour {

	[SerializeField]
	private UILabel labelBase;

	[SerializeField]
	private UILabel labelExtension;

	/// <summary>
	/// Whole numbers show as they are; speed keeps up to two decimals.
	/// </summary>
	[SerializeField]
	private string valueFormat = "0.##";

	public void UpdateFields(float baseValue) {
		labelBase.text = baseValue.ToString(valueFormat);
		labelExtension.text = string.Empty;
		labelExtension.gameObject.SetActive(false);
	}

	public void UpdateFields(float baseValue, double extraValue) {
		labelBase.text = baseValue.ToString(valueFormat);

		// Boxes are created with an extra speed of 0.0001, which must not show as "+0".
		if (Math.Round(extraValue, 2) > 0) {
			labelExtension.text = "+" + extraValue.ToString(valueFormat);
			labelExtension.gameObject.SetActive(true);
		}
		else {
			labelExtension.text = string.Empty;
			labelExtension.gameObject.SetActive(false);
		}
	}
}
