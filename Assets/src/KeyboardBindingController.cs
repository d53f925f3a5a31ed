/*
 * Captures a new key for the selected shortcut button and applies it. A button click arms capture
 * and sets CurrentSelectedKeyBinder, which highlights that button and blanks its label. OnGUI then
 * takes the next acceptable key down and calls ChangeShortcutKey, which removes that key from
 * every other shortcut and rebinds.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class KeyboardBindingController : MonoBehaviour
{
	private bool _isButtonClicked;

	public bool IsButtonClicked
	{
		get { return _isButtonClicked; }
		set { _isButtonClicked = value; }
	}

	private string _previousLabelText;

	/// <summary>
	/// Only one button is selected at a time; its label text from before selection is kept so the
	/// previous button can be restored if it is left blank.
	/// </summary>
	private Button_Settings_Controls_Keys _currentSelectedKeyBinder;
	private Button_Settings_Controls_Keys _previousSelectedKeyBinder;

	private List<KeyValuePair<KeyboardShortcuts, KeyCode>> iterationList;

	void Awake()
	{
		_isButtonClicked = false;
	}

	public Button_Settings_Controls_Keys CurrentSelectedKeyBinder
	{
		get { return _currentSelectedKeyBinder; }
		// A null value throws, because the new button is dereferenced right after the previous one
		// is restored.
		set
		{
			_previousSelectedKeyBinder = _currentSelectedKeyBinder;

			if (_previousSelectedKeyBinder != null)
			{
				_previousSelectedKeyBinder.ChangeButtonSpriteColor(_previousSelectedKeyBinder.ButtonStandardColor);
				if (string.IsNullOrEmpty(_previousSelectedKeyBinder.KeyLabel.text))
				{
					_previousSelectedKeyBinder.KeyLabel.text = _previousLabelText;
				}
			}

			_currentSelectedKeyBinder = value;
			_previousLabelText = _currentSelectedKeyBinder.KeyLabel.text;
			_currentSelectedKeyBinder.ChangeButtonSpriteColor(_currentSelectedKeyBinder.ButtonPressedColor);
			_currentSelectedKeyBinder.KeyLabel.text = string.Empty;
		}
	}

	private void ChangeShortcutKey(KeyboardShortcuts targetShortcut, KeyCode targetkeyCode)
	{
		// Works on a copy so shortcuts can be removed while iterating; any shortcut already on
		// this key, including the target itself, loses it before the rebind.
		iterationList = KeyboardController.KeyboardShortcuts.ToList();
		foreach (var kvp in iterationList)
		{
			if (targetkeyCode == kvp.Value)
			{
				KeyboardController.RemoveKeyboardShortcut(kvp.Key);
			}
		}

		KeyboardController.SetKeyboardShortcut(targetShortcut, targetkeyCode);
		CurrentSelectedKeyBinder.KeyCode = targetkeyCode;
		CurrentSelectedKeyBinder.KeyLabel.text = KeyboardController.GetShortcutKeyShortName(targetShortcut).ToUpperInvariant();
		CurrentSelectedKeyBinder.ChangeButtonSpriteColor(CurrentSelectedKeyBinder.ButtonStandardColor);
	}

	private KeyCode _currentKeyCode;

	private void OnGUI()
	{
		Event keyPressed = Event.current;

		// The key code is taken from any GUI event while capture is armed, but it is applied only
		// on KeyDown.
		if (keyPressed.keyCode != KeyCode.None && IsButtonClicked) _currentKeyCode = Event.current.keyCode;

		if (keyPressed.type == EventType.KeyDown && IsButtonClicked)
		{
			// Keys that type a character are always accepted. Otherwise only Control and Alt keys,
			// the four arrows, Tab and CapsLock pass; the ranges rely on Unity's KeyCode order, so
			// Shift keys are rejected.
			if (string.IsNullOrEmpty(Input.inputString))
			{
				if (_currentKeyCode < KeyCode.RightControl || _currentKeyCode > KeyCode.LeftAlt)
				{
					if (_currentKeyCode < KeyCode.UpArrow || _currentKeyCode > KeyCode.LeftArrow)
					{
						if (_currentKeyCode != KeyCode.Tab && _currentKeyCode != KeyCode.CapsLock)
						{
							return;
						}
					}
				}
			}

			// Disarmed before the change, so one click rebinds exactly one key.
			IsButtonClicked = false;
			ChangeShortcutKey(CurrentSelectedKeyBinder.KeyboardShortcut, _currentKeyCode);
		}
	}
}
