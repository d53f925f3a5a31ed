/*
 * One rebindable shortcut button on the keyboard settings screen. It shows the key bound to its
 * shortcut and keeps that label current through the controller's change event while it is enabled.
 * A click hands the button to the parent KeyboardBindingController, which then waits for the next
 * key press.
 */
using UnityEngine;

public class Button_Settings_Controls_Keys : MonoBehaviour
{
	public Transform GlowTransform;
	public KeyboardShortcuts KeyboardShortcut;
	public UILabel KeyLabel;
	public KeyCode KeyCode;

	public Color ButtonStandardColor = Color.white;
	public Color ButtonPressedColor = new Color(0.545f, 0.054f, 0.054f);

	/// <summary>
	/// Found in the parents during Awake; OnClick dereferences it, so the button must sit under a
	/// KeyboardBindingController.
	/// </summary>
	private KeyboardBindingController _keyboardBindingController;

	private UISprite _buttonBackgroundSprite;

	private void Awake()
	{
		_buttonBackgroundSprite = gameObject.GetComponent<UISprite>();
		// Caches the key currently bound to this shortcut; KeyboardBindingController overwrites it
		// after a rebind.
		KeyCode = KeyboardController.GetKeyCode(KeyboardShortcut);
		_keyboardBindingController = gameObject.GetComponentInParent<KeyboardBindingController>();
	}

	private void OnEnable()
	{
		// Each enable resets the highlight and re-reads the label, so a button left selected or
		// half-edited shows its bound key again.
		ChangeButtonSpriteColor(ButtonStandardColor);
		KeyLabel.text = KeyboardController.GetShortcutKeyShortName(KeyboardShortcut).ToUpperInvariant();
		// Paired with the unsubscribe in OnDisable so a disabled button gets no label updates.
		KeyboardController.ShortcutKeyChanged += KeyboardController_ShortcutKeyChanged;
	}

	private void OnDisable()
	{
		KeyboardController.ShortcutKeyChanged -= KeyboardController_ShortcutKeyChanged;
	}

	private void KeyboardController_ShortcutKeyChanged(KeyboardShortcuts shortcut, KeyCode keyCode)
	{
		// The event fires for every shortcut, so only changes to this button's own shortcut are
		// applied.
		if (shortcut == KeyboardShortcut)
		{
			KeyLabel.text = KeyboardController.GetShortcutKeyShortName(shortcut);
		}
	}

	private void OnClick()
	{
		// Arms key capture first; assigning the selection then highlights this button and clears
		// its label.
		_keyboardBindingController.IsButtonClicked = true;
		_keyboardBindingController.CurrentSelectedKeyBinder = this;
	}

	public void ChangeButtonSpriteColor(Color32 color)
	{
		_buttonBackgroundSprite.color = color;
	}
}
