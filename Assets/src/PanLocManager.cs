using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Assets.Dranolio.PanLog;
using UnityEngine;

/// <summary>
/// Localization manager has many different features. It allows loading new languages as translation text files into the game.
/// Translations can be reloaded on run-time so selecting another language while the game is running is possible. 
/// You can specify a default language in case specific language is not found. There are two ways of working with the LocalizationManager.
/// 1. Attaching a UILocalize script to a gameobject which has label derived from UIWidget.
/// 2. Calling by code every time you want to set localized text. "LocalizationManager.Get(string key)" gets the localized value for the "key" in language dictionary.
/// </summary>
[AddComponentMenu("Dranolio/Localization/PanLocalization")]
public class PanLocManager : MonoBehaviour
{
    /// <summary>
    /// The single shared manager. Awake, OnEnable and the Instance getter fill this slot, and
    /// OnDestroy clears it only for the object that holds it.
    /// </summary>
    private static PanLocManager _instance;

    /// <summary>
    /// The log.
    /// </summary>
    public PanLog Log = new PanLog("LT", DebugLevels.Error);

    /// <summary>
    /// Default language of the game
    /// </summary>
    public string DefaultLanguage = "en-US";

    /// <summary>
    /// Holds the current language of the game
    /// </summary>
    private string _currentLanguage = String.Empty;

    /// <summary>
    /// Holds all localized text. UILocalize scripts parse text from this list
    /// </summary>
    public List<PanUILocalize> LocalizedObjects = new List<PanUILocalize>();

    /// <summary>
    /// Holds key value pairs for all keys in the Language file
    /// </summary>
    private Dictionary<string, string> _localizationDictionary = new Dictionary<string, string>();

    /// <summary>
    /// Holds current language of the game
    /// </summary>
    public string CurrentLanguage
    {
        get { return _currentLanguage; }

        // The field is set before LoadLanguage because each PanUILocalize compares its own
        // language with CurrentLanguage when the load broadcasts Localize. The preference is saved
        // even if the file is missing or fails to load.
        set
        {
            // Assigning the current language again does nothing, so there is no reload and no
            // relabel. The field starts empty, so an empty value assigned before any language is
            // set also stops here.
            if (_currentLanguage.Equals(value)) return;
            // Cleans localization dictionary and PlayerPrefs value if language is null
            if (string.IsNullOrEmpty(value))
            {
                // A null value gets here, because an empty string does not equal null. The text,
                // the saved choice and the current language are dropped.
                _localizationDictionary.Clear();
                _currentLanguage = String.Empty;
                PlayerPrefs.DeleteKey("Language");
                return;
            }

            // Current language is now new language
            _currentLanguage = value;

            // Loading language file
            LoadLanguage(value);

            // Setting language value in player preferences
            PlayerPrefs.SetString("Language", _currentLanguage);
        }
    }

    /// <summary>
    /// Ensures that there is only one localization manager. If there is none, creates new and sets defaults languages
    /// </summary>
    private void Awake()
    {
        // The first manager survives scene loads and later copies destroy themselves. The saved
        // language wins, and DefaultLanguage is used when nothing is saved.
        if (_instance == null || _instance == this)
        {
            DontDestroyOnLoad(gameObject);
            _instance = this;
            CurrentLanguage = PlayerPrefs.GetString("Language", DefaultLanguage);
            // This replaces the list after the language has loaded, so any registration made
            // before this point is dropped.
            LocalizedObjects = new List<PanUILocalize>();
        }
        else
            Destroy(gameObject);
    }

    /// <summary>
    /// Unity Engine - OnEnable
    /// </summary>
    private void OnEnable()
    {
        // This takes the slot when it is empty but loads no language.
        if (_instance == null)
            _instance = this;
    }

    /// <summary>
    /// Unity Engine - OnDestroy - Called when destroyed
    /// </summary>
    private void OnDestroy()
    {
        // Destroying a duplicate leaves the original registered.
        if (_instance == this)
            _instance = null;
    }

    /// <summary>
    /// Load the language
    /// Parses the file and loads dictionaries with key-value pairs
    /// </summary>
    /// <param name="languageName">Language file name</param>
    private void LoadLanguage(string languageName)
    {
        // Resources.Load takes the path without the file extension. For "en-US" the path is
        // "Languages/Localization-en-US.po", which is the asset Localization-en-US.po.txt.
        var textAsset = Resources.Load(string.Format("Languages/Localization-{0}.po", languageName), typeof (TextAsset)) as TextAsset;
        
        // On a missing file the previous dictionary stays as it was.
        if (textAsset == null)
        {
            Log.Error(string.Format("[PanLocalization] - Language file {0} could not found in Languages folder.", string.Format("Languages/Localization-{0}.po.txt", languageName)), string.Empty);
            return;
        }

        // Loading from memory
        if (LoadLanguageFile(textAsset)) { return; }
            
        // Check if file has loaded correctly
        Log.Error("[PanLocalization] - Language file could not be loaded!", string.Empty);
    }

    /// <summary>
    /// Reads pairs where a msgid line is followed directly by a msgstr line. Only a load that ends
    /// without a duplicate key notifies LocalizedObjects and returns true.
    /// </summary>
    private bool LoadLanguageFile(TextAsset textAsset)
    {
        // Checking if localization dictionary is null or not
        if (_localizationDictionary == null)
            _localizationDictionary = new Dictionary<string, string>();
        else
            _localizationDictionary.Clear();

        // A key-value pair to hold msgid, msgstr
        string kvpMsgId;
        string kvpMsgStr;

        var reader = new StringReader(textAsset.text);
        // The line after a msgid is consumed even when it is not a msgstr.
        while ((kvpMsgId = reader.ReadLine()) != null)
        {
            // If it is not starts with msgid try next line
            if (!kvpMsgId.StartsWith("msgid")) { continue; }

            // Try to read msgstr if it is not null
            if ((kvpMsgStr = reader.ReadLine()) == null) { continue; }

            // If it is not starts with msgstr then continue to the next line
            if (!kvpMsgStr.StartsWith("msgstr")) { continue; }

            // Continue if format is not correct
            if (kvpMsgId.Length - 8 < 0 || kvpMsgStr.Length - 9 < 0) { continue; }
            
            // Read msgid
            var msgId = kvpMsgId.Substring(7, kvpMsgId.Length - 8);

            // For msgid "Play" the line is 12 characters long. Substring(7, 4) drops the
            // 7-character prefix msgid followed by a space and a quote, and also drops the closing
            // quote. msgstr works the same way with an 8-character prefix and Length - 9.
            string msgStr;

            // A msgstr line with no closing quote starts a value that spans several lines. For
            // example, msgstr "One followed by the line two" gives "One\ntwo".
            if(!kvpMsgStr.EndsWith("\"")) 
            {
                var kvpMsgStrBuilder = new StringBuilder();
                kvpMsgStrBuilder.Append(kvpMsgStr, 8, kvpMsgStr.Length - 8);

                // Read next lines which are containing the translation
                while(true) 
                {
                    kvpMsgStr = reader.ReadLine();
                    // An empty line or the end of the text ends the value without a closing quote.
                    if(string.IsNullOrEmpty(kvpMsgStr))
                        break;

                    if(kvpMsgStr.EndsWith("\"")) 
                    {
                        kvpMsgStrBuilder.Append('\n');

                        kvpMsgStrBuilder.Append(kvpMsgStr, 0, kvpMsgStr.Length - 1);
                        break;
                    }

                    kvpMsgStrBuilder.Append('\n');
                    kvpMsgStrBuilder.Append(kvpMsgStr, 0, kvpMsgStr.Length);
                }

                msgStr = kvpMsgStrBuilder.ToString();
            } 
            else
                msgStr = kvpMsgStr.Substring(8, kvpMsgStr.Length - 9);

            // Add key-value pair to dictionary if key is not empty
            if (string.IsNullOrEmpty(msgId)) continue;

            // A duplicate key stops the whole load. The dictionary keeps the pairs read so far,
            // and no object is relabeled.
            if (_localizationDictionary.ContainsKey(msgId))
            {
                Log.Error("[PanLocalization - Editor] - There is duplicate keys in dictionary!", string.Empty);
                return false;
            }

            _localizationDictionary.Add(msgId, msgStr);
        }

        // Sending a message to all objects after language is loaded
        foreach (PanUILocalize localizedObject in LocalizedObjects)
        {
            // Send message
            localizedObject.BroadcastMessage("Localize", SendMessageOptions.DontRequireReceiver);
        }

        // Returning true indicating that loading was successful
        return true;
    }

    /// <summary>
    /// Returns the localized value for a key. Uses localized dictionary to get it
    /// </summary>
    /// <param name="term"> Key in the dictionary</param>
    /// <returns>String value of the key in dictionary. Otherwise returns key value</returns>
    public string Get(string term)
    {
        string value;
        // An empty translation counts as missing. The term itself is returned so the screen still
        // shows something.
        if (_localizationDictionary.TryGetValue(term, out value) && !string.IsNullOrEmpty(value))
            return value;

        Log.Warning("Localization term not found: '" + term + "'", string.Empty);
        return term;
    }

    /// <summary>
    /// Unlike Get, this returns true for an empty translation and logs nothing.
    /// </summary>
    public bool TryGet(string key, out string val)
    {
        return _localizationDictionary.TryGetValue(key, out val);
    }

    /// <summary>
    /// If you wish to only localize single words you can use this method. For instance you have a label which you need to localize 
    /// before you set it's value you can call this method and localize the word
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public static string Localize(string key)
    {
        return Instance != null ? Instance.Get(key) : key;
    }

    /// <summary>
    /// Gets the value of Localization Manager and if null creates new one
    /// </summary>
    public static PanLocManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(PanLocManager)) as PanLocManager;
                if (_instance == null)
                {
                    // Creating new instance of Localization Manager
                    var localizationManager = new GameObject("_Localization");
                    DontDestroyOnLoad(localizationManager);
                    // Awake runs inside AddComponent, so the language is normally loaded already
                    // and the assignment below returns early because the value is the same.
                    _instance = localizationManager.AddComponent<PanLocManager>();

                    // Setting current langauge to the one in player preferences
                    _instance.CurrentLanguage = PlayerPrefs.GetString("Language", _instance.DefaultLanguage);
                }
            }

            return _instance;
        }
    }
}
