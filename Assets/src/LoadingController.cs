/*
 * Drives the loading overlay. ShowLoadingPanel picks the big or small screen, resets the bar and
 * raises LoadingStarted, and callers then push targets through Progress. Setting Progress starts
 * an UpdateProgress coroutine, guarded by _isProgressAnimationContinues, which moves the slider
 * toward the target each fixed step, switches the soldier animation and, for funny texts, advances
 * the caption. When the bar reaches 1, CompleteProgress waits a second and calls HideLoadingPanel,
 * which raises LoadingCompleted.
 */
using UnityEngine;
using System.Collections;
using Spine;
using System;

public class LoadingController : MonoBehaviour 
{
    public event Action LoadingStarted;
    public event Action LoadingCompleted;

    /// <summary>
    /// Number of funny captions; Awake turns it into a checkpoint step of 1/4 = 0.25.
    /// </summary>
    private const float LoadingTextCount = 4f;

    public Transform BigLoadingScreenTransform;
    public Transform SmallLoadingScreenTransform;
    public Transform ConnectionLoadingScreenTransform;

    public UISlider ProgressBar;
    public UILabel LoadingText;
    public UILabel LabelTip;
    public SkeletonAnimation SoldierAnimation;
    public Window_GameLoader_ConnectionLost WindowGameLoaderConnectionLost;

    public float ProgressSpeedCoefficient = 0.3f;

    public bool AnimateProgress;
    private bool _isFunnyTexts;
    private bool _isProgressAnimationContinues;

    private float _progress;
    /// <summary>
    /// Formatted into keys such as Loading_1; a whole float prints without decimals.
    /// </summary>
    private float _currentTextNumber = 1f;
    private int _currentTipNumber;

    private float _unitCheckPointValue;
    private float _nextLoadingCheckPoint;
    private float _currentLoadingCheckPoint;

    public bool IsLoadingPanelOpened { get; private set; }

    public float Progress
    {
        get { return _progress; }
        set
        {
            // Only the upper end is clamped; the target can be raised while the coroutine runs,
            // since its loop re-reads Progress.
            _progress = Mathf.Min(1f, value);

            // On the small screen no coroutine starts, so the bar stays put and nothing here hides
            // the panel on completion.
            if (!_isProgressAnimationContinues && gameObject.activeInHierarchy && BigLoadingScreenTransform.gameObject.activeInHierarchy)
            {
                StartCoroutine(UpdateProgress());
            }
        }
    }

    private void Awake()
    {
        IsLoadingPanelOpened = false;
        _isFunnyTexts = true;
        ProgressBar.value = 0;

        _currentLoadingCheckPoint = 0;
        _unitCheckPointValue = 1 / LoadingTextCount;
        _nextLoadingCheckPoint = _unitCheckPointValue;
    }

    private void OnEnable()
    {
        StartCoroutine("ShowTip", 0.02f);

        SoldierAnimation.state.SetAnimation(1, "Stand", true);

        if (_isFunnyTexts)
        {
            LoadingText.text = Loc.Get(string.Format("Loading_{0}", _currentTextNumber));
        }

        SetLoadingDescription(ProgressBar.value);
    }

    public bool ShowLoadingPanel(LoadingScreenTypes loadingScreenType = LoadingScreenTypes.Big, bool isFunnyText = false, bool animateProgress = true)
    {
        AnimateProgress = animateProgress;

        // Without animation the soldier is hidden and the bar fills at 1 per second of fixed time
        // instead of 0.3: about 1 s rather than about 3.3 s for a full bar.
        if (animateProgress)
        {
            ProgressSpeedCoefficient = 0.3f;
        }
        else
        {
            SoldierAnimation.gameObject.SetActive(false);
            ProgressSpeedCoefficient = 1f;
        }

        // AnimateProgress and the speed above are applied even when the panel is already open and
        // this returns false.
        if (!IsLoadingPanelOpened)
        {
            switch (loadingScreenType)
            {
                case LoadingScreenTypes.Big:
                    SmallLoadingScreenTransform.gameObject.SetActive(false);
                    BigLoadingScreenTransform.gameObject.SetActive(true);
                    break;
                case LoadingScreenTypes.Small:
                    BigLoadingScreenTransform.gameObject.SetActive(false);
                    SmallLoadingScreenTransform.gameObject.SetActive(true);
                    break;
            }

            ProgressBar.value = 0;
            Progress = 0;
            _isFunnyTexts = isFunnyText;

            this.transform.localPosition = Vector3.left;
            this.gameObject.SetActive(true);
            IsLoadingPanelOpened = true;

            if (LoadingStarted != null)
            {
                LoadingStarted();
            }

            return true;
        }

        return false;
    }

    public void ShowConnectionErrorScreen()
    {
        ConnectionLoadingScreenTransform.gameObject.SetActive(true);
        // While a load is showing, only the connection screen is toggled and the object stays
        // visible.
        if (!IsLoadingPanelOpened)
        {
            this.gameObject.SetActive(true);
        }
    }

    public void HideConnectionErrorScreen()
    {
        ConnectionLoadingScreenTransform.gameObject.SetActive(false);
        if (!IsLoadingPanelOpened)
        {
            this.gameObject.SetActive(false);
        }
    }

    public void HideLoadingPanel()
    {
        IsLoadingPanelOpened = false;
        // Switching the panel off stops the bar's coroutine, so the bar no longer animates.
        _isProgressAnimationContinues = false;

        BigLoadingScreenTransform.gameObject.SetActive(false);
        SmallLoadingScreenTransform.gameObject.SetActive(false);
        ConnectionLoadingScreenTransform.gameObject.SetActive(false);
        this.gameObject.SetActive(false);

        // Raised after the object is deactivated, whether the hide came from CompleteProgress or a
        // direct call.
        if (LoadingCompleted != null)
        {
            LoadingCompleted();
        }
    }

    public void SetLoadingDescription(float progressValue, string loadingDescription = "", bool isDownload = true)
    {
        if (!_isFunnyTexts)
        {
            if (isDownload)
            {
                // Shows the download text with a percentage; for example, 0.456 gives "46%" under
                // F0. In Eternal mode, or with no LegendaryTeam instance, only the description is
                // shown.
                if (LegendaryTeam.Instance != null && LegendaryTeam.Instance.Game.CurrentBattleMode != BattleModes.Eternal)
                {
                    LoadingText.text = string.Format("{0}{1}{2:F0}% {3}", Loc.Loading_Downloading_Content_Packages, Environment.NewLine, progressValue * 100, loadingDescription);
                }
                else
                {
                    LoadingText.text = string.Format("{0}", loadingDescription);
                }
            }
            else
            {
                LoadingText.text = string.Format("{0}{1}{2:F0}%", Loc.Loading_Loading_Content_Packages, Environment.NewLine, progressValue * 100);
            }
        }
        else
        {
            // Advances at most one caption per call. Each step adds the previous checkpoint to
            // itself, so checkpoints run 0.25, 0.5, 1.0, 2.0, and captions 2, 3 and 4 appear at
            // those values.
            if (progressValue >= _nextLoadingCheckPoint)
            {
                _currentLoadingCheckPoint = _nextLoadingCheckPoint;
                _nextLoadingCheckPoint = _currentLoadingCheckPoint + _nextLoadingCheckPoint;
                _currentTextNumber += 1;

                LoadingText.text = Loc.Get(string.Format("Loading_{0}", _currentTextNumber));
            }
        }
    }

    public void SetTip()
    {
        // An integer Range excludes the upper bound, so tips run 1 to 7; drawing the current tip
        // again recurses for a new one.
        var randomTipNumber = UnityEngine.Random.Range(1, 8);

        if (_currentTipNumber == randomTipNumber)
        {
            SetTip();
        }
        else
        {
            _currentTipNumber = randomTipNumber;
            LabelTip.text = Loc.Get(string.Format("EnteringScene_LoadingTip_{0}", _currentTipNumber));
        }
    }

    private IEnumerator UpdateProgress()
    {
        // Stops the Progress setter from starting a second loop while this one runs.
        _isProgressAnimationContinues = true;
        
        if (AnimateProgress)
        {
            SoldierAnimation.state.SetAnimation(1, "Walk", true);
        }

        while (ProgressBar.value < Progress)
        {
            if (_isFunnyTexts)
            {
                SetLoadingDescription(ProgressBar.value);
            }

            // For example, 0.02 × 0.3 = 0.006 per physics step.
            ProgressBar.value += Time.fixedDeltaTime * ProgressSpeedCoefficient;
            yield return new WaitForFixedUpdate();
        }

        if (AnimateProgress)
        {
            SoldierAnimation.state.SetAnimation(1, "Stand", true);
        }
        
        _isProgressAnimationContinues = false;

        // Only a full bar leads to completion; a lower target leaves the panel open until Progress
        // is set again.
        if (ProgressBar.value >= 1)
        {
            StartCoroutine(CompleteProgress());
        }
    }

    private IEnumerator CompleteProgress()
    {
        if (AnimateProgress)
        {
            SoldierAnimation.state.SetAnimation(1, "Attack", true);
        }

        yield return new WaitForSeconds(1);

        ProgressBar.value = 0;
        // Cleared through the field so the Progress setter starts no new coroutine.
        _progress = 0;

        HideLoadingPanel();
    }

    private IEnumerator ShowTip(float time)
    {
        yield return new WaitForSeconds(time);

         SetTip();
    }
}
