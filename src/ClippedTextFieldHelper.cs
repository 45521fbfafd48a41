using System.Collections.Generic;
using System.Collections;
using UnityEngine;

/// <summary>
/// `text` is more than a viewable area (this info is on `clippedPanel`).
/// It is possible to show `text` on screen by using clipping scroll.
/// </summary>
public class ClippedTextFieldHelper : MonoBehaviour {
	
	// Reference of a UIPanel whose viewable area indicate a clipping area.
	[SerializeField] UIPanel clippedPanel;
	[SerializeField] UILabel textField;

	[SerializeField] float idleTime = 2f;
	[SerializeField] float scrollSpeed = 100f;
	
	float _t;
	bool _isScrollBegin = true;
	bool _isScrollEnd = false;
	bool _isUpdateOn = true;
	float _stopLength;
	
	/// <summary>
	/// Puts new text on the label and decides whether it needs to scroll; call again on every text
	/// change.
	/// </summary>
	public void Init(string text) {
		_t = 0;

		// Stop all coroutines to prevent weird update caused by coroutine.
		StopAllCoroutines();
		
		textField.text = text;
		// Negative overflow width: label 500 wide in a 300 wide view gives -200, the leftmost x
		// the label scrolls to.
		_stopLength = -(textField.printedSize.x - clippedPanel.GetViewSize().x);
		textField.transform.localPosition = Vector3.zero;
		textField.alpha = 1;
		
		// Only text wider than the view scrolls; text that fits stays still with Update idle.
		if (_stopLength < 0) {
			_isUpdateOn = true;
			_isScrollBegin = true;
			_isScrollEnd = false;
		} else {
			_isUpdateOn = false;
		}
	}

	/// <summary>
	/// Cycle: idle for idleTime, scroll left to _stopLength, idle again, then fade out, jump back
	/// and fade in.
	/// </summary>
	void Update() {
		if (!_isUpdateOn) return;
		
		if (_isScrollBegin) {
			_t += Time.deltaTime;
			if (_t >= idleTime) {
				_t = 0;
				_isScrollBegin = false;
			}
			return;
		}
		
		if (_isScrollEnd) {
			_t += Time.deltaTime;
			if (_t >= idleTime) {
				_t = 0;
				_isScrollEnd = false;
				StartCoroutine(ResetTextPosition());
			}
			return;
		}
		
		// Mathf.Max clamps the last step so x lands exactly on _stopLength and the end branch is
		// reached.
		if (textField.transform.localPosition.x > _stopLength) {
			Vector3 t = textField.transform.localPosition;
			// _stopLength is negative thus minus sign is used for left side scrolling.
			t.x = Mathf.Max(t.x - Time.deltaTime * scrollSpeed, _stopLength);
			textField.transform.localPosition = t;
		} else {
			_isScrollEnd = true;
		}
	}

	/// <summary>
	/// Update stays off during the fade so the label is not scrolled while it moves back to zero.
	/// </summary>
	IEnumerator ResetTextPosition() {
		_isUpdateOn = false;

		while (!FadeOutText()) {
			yield return null;
		}
		textField.transform.localPosition = Vector2.zero;
		while (!FadeInText()) {
			yield return null;
		}
		
		_isUpdateOn = true;
		_isScrollBegin = true;
	}

	/// <summary>
	/// Alpha changes at 2 per second, so each fade lasts about half a second.
	/// </summary>
	bool FadeOutText() {
		textField.alpha -= Time.deltaTime * 2f;
		return textField.alpha <= 0;
	}

	bool FadeInText() {
		textField.alpha += Time.deltaTime * 2f;
		return textField.alpha >= 1;
	}
}
