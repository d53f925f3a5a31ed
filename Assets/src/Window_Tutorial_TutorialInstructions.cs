using System;
using LegendaryLibrary.Models.General;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Shows one lesson text at a time, typed out letter by letter. The writing state is static, so
/// CompleteWriting can be called without an instance.
/// </summary>
public class Window_Tutorial_TutorialInstructions : MonoBehaviour
{
    #region Variables

    public UILabel ClickText;
    /// <summary>
    /// Set together with the tutorial text's visibility by EnableTutorialText and
    /// DisableTutorialText.
    /// </summary>
    public static bool IsTapDisabled;
    /// <summary>
    /// Follows this window's enabled state.
    /// </summary>
    public static bool IsInstructionWindowActive;
    public UILabel TutorialText;
    public Transform OldManTransform;
    public Transform PriestTransform;

    private TutorialInstructionInstructors _currentInstructor;
    private static bool _passOnClick;
    private static bool _completeWriting;
    private static bool _isWriting;
    private static char[] _text;
    private static int _currentPos;
    private static int _timer;

    #endregion

    #region Delegates & Events

    /// <summary>
    /// When click event happens in Tutorial text, this event fires for continuing with next one.
    /// </summary>
    public static event Action NextTutorialTextIsAsked;

    #endregion
    
    #region Unity Methods

    private void OnEnable()
    {
        IsInstructionWindowActive = true;
    }

    private void OnDisable()
    {
        IsInstructionWindowActive = false;
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Initializes tutorial instructor and it's text.
    /// </summary>
    /// <param name="text"></param>
    /// <param name="targetInstructor">Instructor of tutorial. Default value is Old Man.</param>
    /// <param name="passOnClick">Should pass text after click.</param>
    public void Initialize(string text, TutorialInstructionInstructors targetInstructor = TutorialInstructionInstructors.OldMan, bool passOnClick = true)
    {
        if (_currentInstructor != targetInstructor) //SetInstructor'ı ancak hoca farklı bir hoca ise yapıyoruz, aynı hoca ise üstüne bir şey yeni yazıyorsa SetInstructor'ı bir kere yaptık zaten, bir daha yapmaya gerek yok.
        {
            SetInstructor(targetInstructor);
        }
        CreateTextWindow(text, passOnClick);
    }

    /// <summary>
    /// Creates text window with first given parameters
    /// </summary>
    /// <param name="text"></param>
    /// <param name="passOnClick"></param>
    private void CreateTextWindow(string text, bool passOnClick = true)
    {
        // The pass flag is stored statically, so it applies to whichever text is being written.
        _passOnClick = passOnClick;
        gameObject.SetActive(true);
        TutorialText.gameObject.SetActive(true);
        ClickText.gameObject.SetActive(true);
        ClickText.text = Loc.Tutorial_Click_To_Complete_;
        // The completion flag is cleared before writing starts, so a tap left over from the
        // previous text does not finish this one.
        _completeWriting = false;
        TutorialText.text = string.Empty;
        _text = text.ToCharArray();
        _isWriting = true;
    }

    /// <summary>
    /// Changes the instructor's that using in tutorial.
    /// </summary>
    /// <param name="targetInstructor"></param>
    private void SetInstructor(TutorialInstructionInstructors targetInstructor)
    {
        switch (targetInstructor)
        {
            case TutorialInstructionInstructors.Priest:
                OldManTransform.gameObject.SetActive(false);
                PriestTransform.gameObject.SetActive(true);
                break;
            default:
                OldManTransform.gameObject.SetActive(true);
                PriestTransform.gameObject.SetActive(false);
                break;
        }
        _currentInstructor = targetInstructor;
    }

    /// <summary>
    /// Removing tutorial instructions from the scene
    /// </summary>
    public void RemoveFromScene()
    {
        gameObject.SetActive(false);
    }

    public void EnableTutorialText()
    {
        TutorialText.gameObject.SetActive(true);
        IsTapDisabled = false;
    }

    public void DisableTutorialText()
    {
        TutorialText.gameObject.SetActive(false);
        IsTapDisabled = true;
    }

    /// <summary>
    /// The first call while text is typing only marks it complete; the next Update then shows the
    /// whole text. A call after completion raises NextTutorialTextIsAsked, but only when the text
    /// passes on click.
    /// </summary>
    public static void CompleteWriting(bool forcePass = false)
    {
        if (_completeWriting)
        {
            if (_passOnClick && NextTutorialTextIsAsked != null)
            {
                NextTutorialTextIsAsked();
            }
        }
        else
        {
            _completeWriting = true;
        }
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Show the writing text letter by letter.
    /// </summary>
    public void Update()
    {
        // There is a 10-frame pause, then one letter per frame. The timer is reset only when a
        // text is finished. For a 5-letter text, frames 11 to 15 add letters and frame 16
        // completes it.
        if (!_isWriting)
        {
            return;
        }
        if (_timer < 10)
        {
            _timer++;
            return;
        }
        if (_currentPos < _text.Length)
        {
            TutorialText.text += _text[_currentPos++];
        }
        else
        {
            _completeWriting = true;
        }
        // Completion can come from reaching the end or from CompleteWriting. Either way the full
        // text replaces the partial one, and the counters reset for the next text.
        if (_completeWriting)
        {
            TutorialText.text = new string(_text);
            _isWriting = false;
            _timer = 0;
            _currentPos = 0;
        }
        if (_passOnClick)
        {
            ClickText.text = Loc.Tutorial_Click_To_Continue_;
        }
        else
        {
            // Without pass on click, the click hint is hidden; the tutorial moves on by other
            // means.
            ClickText.gameObject.SetActive(false);
        }
    }

    #endregion
}
