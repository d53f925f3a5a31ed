/*
 * Declares the state shared by the tutorial partial class: the step and point that
 * ProceedToNextStep dispatches on, the static LegendaryTeam reference, flags that pass results
 * between event handlers, and the scene objects used for pointers, drag hints and instructions.
 */
using LegendaryLibrary.Models.Documents.User;
using LegendaryLibrary.Models.General;
using UnityEngine;

public partial class TutorialController
{
    public TutorialSteps CurrentTutorialStep { get; set; }
    /// <summary>
    /// Point within the current step. Handlers may set it to -1 or jump ahead, and event handlers
    /// read it to choose hints.
    /// </summary>
    public int CurrentTutorialStepPoint { get; set; }
    protected VallarixParallaxManager ParallaxManager;
    protected InventorySystemRoot InventorySystemRoot;

    /// <summary>
    /// Static, and set in Awake; static members such as SkipTutorialQuestion reach the controller
    /// through it.
    /// </summary>
    protected static LegendaryTeam LT;
    private Vector3 _mouseClickAnimationOffset = new Vector3(0, -0.25f, 0);
    private Transform _currentMarker;
    private bool _oldParallaxSituation;

    public bool IsMarking { get; set; }
    private bool _isGoToArenaButtonClicked;

    public enum ZoomTypes
    {
        ZoomIn,
        ZoomOut
    }
    private bool _isHeroRecruitCompleted;
    private Transform _previousItem;
    private Vector3 _rescuePriestTargetVector;
    private CharacterBehaviour _enemy;
    public GameObject button;
    public int BossFightDefeatCount { get; set; }
    private bool _buyOperationSuccessfull;

    private bool _equipmentSlotChanged;

    private int _heroId;
    private bool _isHeroHaveItem;
    private bool _skipAddCrystal;
    private bool _isBossDefeatInfoGiven;
    public UISprite ArrowSprite;
    public Transform DragSprite;
    public Transform GroundSprite;
    public UISprite PointerSprite;

    public Transform TargetLocationAnimationTransform;
    public SkeletonAnimation TargetLocationAnimation;
    public Transform SkipButtonTransform;
    public Transform FrontPanelTransform;
    public Transform EnteringFightTransform;
    public Transform MarkerHolderTransform;
    public Window_Tutorial_TutorialInstructions TutorialInstructions;

    /// <summary>
    /// Where the pointer sits relative to its target; MarkToClickObject maps each value to a
    /// rotation and an offset.
    /// </summary>
    private enum MarkerPosition
    {
        LeftToRight,
        TopToBottom,
        RightToLeft,
        BottomToTop
    }
}
