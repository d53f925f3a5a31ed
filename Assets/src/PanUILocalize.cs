using UnityEngine;

/// <summary>
/// Script has to be attached to a gameobject which has UIWidget either UILabel or UISprite.
/// When you attach the script to a label you can specify localization term. Localization manager will call the Localize method which is calling NGUILocalize method
/// Script allows you to pass the term or value in the scene. So in this case after translation label's value is term + translation.
/// </summary>
[RequireComponent(typeof(UIWidget))]
[AddComponentMenu("Dranolio/UI/PanUILocalize")]
public class PanUILocalize : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Reference to UILabel
	/// </summary>
	UILabel _label;
	
	/// <summary>
	/// Localization term to be used
	/// </summary>
	public string Term;

	/// <summary>
	/// Translated text in Game Inspector
	/// </summary>
	[HideInInspector]
	public string Translation;

	/// <summary>
	/// Language to be set when OnLocalize and OnEnable runs
	/// </summary>
	string _language;
	
	/// <summary>
	/// Has OnLocalize even started
	/// </summary>
	bool _started = false;

	/// <summary>
	/// Unity Engine - OnEnable OnEnable Method checks if script has started and localization manager is not null than calls Localize Method
	/// </summary>
	void OnEnable()
	{
		// Before Start has registered this object, OnEnable does nothing, and Start does the first
		// localization. Reading Instance creates a manager if none exists.
		if (_started && PanLocManager.Instance != null)
			Localize();
	}

	/// <summary>
	/// Unity Engine - Start 
	/// </summary>
	void Start()
	{
		// Registering object in localized objects list
		PanLocManager.Instance.LocalizedObjects.Add(this);

		// Setting started value
		_started = true;

		// Calling localize on start
		Localize();
	}

	/// <summary>
	/// Translates the term and sets the value
	/// </summary>
	public void Localize()
	{
		// Check if language has not changed
		if (_language == PanLocManager.Instance.CurrentLanguage) return;

		// Current language is changed so we update language
		_language = PanLocManager.Instance.CurrentLanguage;

		// Gets the translated word
		Translation = Loc.Get(Term);

		// Localize NGUI Widget
		NGUILocalize();
	}

	/// <summary>
	/// Localizes NGUI labels. It is called from Localize method in order of modifying UILabel
	/// </summary>
	void NGUILocalize()
	{
		// Localize has already set _language, so the label's own text becomes the term only while
		// the manager has no language.
		var widget = GetComponent<UIWidget>();

        // Getting UIWidget as UILabel
        var label = widget as UILabel;

        // Getting UIWidget as UISprite
        var sprite = widget as UISprite;

		// Language may not exist or is none for constructor initialization.
		if (string.IsNullOrEmpty(_language) && string.IsNullOrEmpty(Term) && label != null)
		    Term = label.text;

		// Current translated word
		var value = string.IsNullOrEmpty(Term) ? string.Empty : Loc.Get(Term);

		// That means component is label and we are localizing label
		if(label != null)
		{
			// If we are localizing Input field
			var inputLabel = NGUITools.FindInParents<UIInput>(label.gameObject);
			// For an input's own label the translation goes to defaultText, so text the player has
			// typed is not replaced.
			if (inputLabel != null && inputLabel.label == label)
			    inputLabel.defaultText = value;
			else
			    label.text = value;
		}
		else if (sprite != null)
		{
			// For a sprite the translation is a sprite name. MakePixelPerfect resizes the widget
			// to the new sprite.
			sprite.spriteName = value;
			sprite.MakePixelPerfect();
		}
	}
    
    /// <summary>
    /// While playing, a non-empty lookup of Term takes precedence over value. A value equal to the
    /// current Translation returns early.
    /// </summary>
    public void SetTranslation(string value)
    {
        // Check if translation is changed
        if (value == Translation) return; 

        // Uses translation of the term if application is running and the translation is not empty
        Translation = Application.isPlaying && !string.IsNullOrEmpty(Loc.Get(Term)) ? Loc.Get(Term) : value;

        // If is label sets translated text
        var label = GetComponent<UILabel>();
        // Unlike NGUILocalize, this sets both a label and a sprite when both are present.
        if (label != null)
        {
            label.text = Translation;
            label.MakePixelPerfect();
        }

        // If is sprite sets translated text
        var sprite = GetComponent<UISprite>();
        if (sprite != null)
        {
            sprite.spriteName = Translation;
            sprite.MakePixelPerfect();
        }
    }
}
