/*
 * Unity UI window that converts a character's Spine JSON file in place. Clicking the button reads
 * <persistentDataPath>/<name>/<name>.json, passes it to ConvertSpineJson with the typed name as
 * character, and writes the result back. Awake keeps the instance in a static field for
 * AssignValueToInputField, while OnEnable resets the UI and subscribes the handlers that OnDisable
 * removes.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Assets.Scripts.Utility.SpineJsonConverter
{
    public class Window_SpineJsonConvert : MonoBehaviour
    {
        public UIInput InputField;
        public UILabel ErrorLabel;
        public Transform ConvertButtonTransform;

        private static Window_SpineJsonConvert _instance;

        private void Awake()
        {
            // The last instance to wake wins, and AssignValueToInputField throws if it is called
            // before any Awake.
            _instance = this;
        }

        private void OnEnable()
        {
            IntializeVariables();
            // Subscribing here and removing in OnDisable keeps repeated enable/disable cycles from
            // stacking duplicate click handlers.
            UIEventListener.Get(ConvertButtonTransform.gameObject).onClick += ConvertButtonClicked;
            InputField.onChange.Add(new EventDelegate(InputFieldChanged));
        }
        private void OnDisable()
        {
            UIEventListener.Get(ConvertButtonTransform.gameObject).onClick -= ConvertButtonClicked;
            InputField.onChange.Remove(new EventDelegate(InputFieldChanged));
        }

        private void IntializeVariables()
        {
            InputField.value = string.Empty;
            ErrorLabel.gameObject.SetActive(false);
            ConvertButtonTransform.gameObject.SetActive(false);
        }

        public void InputFieldChanged()
        {
            // Shows the button only for non-empty text, and hides any earlier message as soon as
            // the text changes.
            ConvertButtonTransform.gameObject.SetActive(InputField.value != string.Empty);
            ErrorLabel.gameObject.SetActive(false);

        }

        private void ConvertButtonClicked(GameObject go)
        {
            if(go != ConvertButtonTransform.gameObject || !CheckInputFieldRequirements())
            {
                return;
            }

            ErrorLabel.color = Color.white;
            ErrorLabel.text = "CONVERTING...";
            ErrorLabel.gameObject.SetActive(true);

            // The typed name is the folder, the file name and the character key: 'Hunter' reads
            // .../Hunter/Hunter.json and selects the Hunter rules.
            var jsonFolderName = InputField.value;
            var characterPath = Application.persistentDataPath + "/" + jsonFolderName;
            var characterFilePath = characterPath + "/" + jsonFolderName + ".json";

            // The folder and the file are both checked here.
            if (!Directory.Exists(characterPath) || !File.Exists(characterFilePath))
            {
                ErrorLabel.color = Color.red;
                ErrorLabel.text = "* THERE IS NO FILE IN GIVEN PATH";
                ErrorLabel.gameObject.SetActive(true);
                return;
            }

            var jsonString = File.ReadAllText(characterFilePath);

            var convertedJson = SpineJsonConverter.ConvertSpineJson(jsonString, jsonFolderName);

            // An empty source file converts to an empty string, so it is reported here and not
            // written.
            if (string.IsNullOrEmpty(convertedJson))
            {
                ErrorLabel.color = Color.red;
                ErrorLabel.text = "* THERE IS AN ERROR DURING OPERATION";
                ErrorLabel.gameObject.SetActive(true);
                return;
            }

            // Overwrites the source file; the original text is not kept.
            File.WriteAllText(characterFilePath, convertedJson);

            ErrorLabel.color = Color.green;
            ErrorLabel.text = "SUCCESSFULLY CONVERTED :)";
            ErrorLabel.gameObject.SetActive(true);
            ConvertButtonTransform.gameObject.SetActive(false);
        }

        private bool CheckInputFieldRequirements()
        {
            if(InputField.value == string.Empty)
            {
                ErrorLabel.color = Color.red;
                ErrorLabel.text = "INPUT FIELD CANNOT BE EMPTY";
                ErrorLabel.gameObject.SetActive(true);
                return false;
            }

            ErrorLabel.gameObject.SetActive(false);

            return true;
        }

        public static void AssignValueToInputField(string value)
        {
            _instance.InputField.value = value;
        }


    }
}
