/*
 * Controls one reward box on the reward box screen: its Spine skeleton animation, its row of
 * earned reward slots and the grid that slides them up or down. While enabled it listens to the
 * screen's RewardBoxOpened event, and it forwards clicks with its Index to RewardBoxClicked.
 * Opening chains the shake, open and open-stand animations through WaitForAnimation, each timed by
 * that animation's Duration. Closing slides the rewards down, then plays the close animation,
 * resets icon colours and runs the caller's action. ResetRewardBoxVariables returns the box to its
 * closed pose with rewards hidden each time it is enabled.
 */
using UnityEngine;
using Spine;

public class RewardBox : MonoBehaviour
{
    public int Index;
    public SkeletonAnimation RewardBoxSkeletonAnimation;
    public RewardBox_EarnedReward[] BoxEarnedRewards;
    public UIGrid GridContainer;

    /// <summary>
    /// Number of BoxEarnedRewards slots that ShowRewardsTransforms shows; slots at index
    /// RewardCount and above are hidden.
    /// </summary>
    [HideInInspector]
    public int RewardCount;
    [HideInInspector]
    public Vector3 OldPosition;

    public bool IsThereItemReward;

    private LegendaryTeam _lt;

    private readonly string CloseStandAnimName = "Stand";
    private readonly string OpenStandAnimName = "OpenBoxStand";
    private readonly string TwerkBoxAnimName = "ShakeBox";
    private readonly string OpenBoxAnimName = "OpenBox";
    private readonly string CloseBoxAnimName = "CloseBox";

    /// <summary>
    /// RewardInitialPos is the grid's lowered local position and RewardOpenedPos its raised one;
    /// the Vector2 literal converts to a Vector3 with z of 0.
    /// </summary>
    private readonly Vector3 RewardInitialPos = new Vector2(0, 30);
    private readonly Vector2 RewardOpenedPos = new Vector2(0, 210);

    public LegendaryTeam LT
    {
        // Caches LegendaryTeam.Instance on first access.
        get { return _lt ?? (_lt = LegendaryTeam.Instance); }
    }

    #region Monobehaviour

    private void Start()
    {
        // Start fetches the component on this object; PlayAnim also fetches it when null, because
        // OnEnable runs before Start and already plays an animation.
        RewardBoxSkeletonAnimation = GetComponent<SkeletonAnimation>();
    }

    private void OnEnable()
    {
        ResetRewardBoxVariables();
        // Added in OnEnable and removed in OnDisable, so only active boxes react to an opening.
        LT.CommonUIController.RewardBoxScreen.RewardBoxOpened += RewardBoxOpened;
    }

    private void OnDisable()
    {
        LT.CommonUIController.RewardBoxScreen.RewardBoxOpened -= RewardBoxOpened;
    }

    #endregion Monobehaviour

    #region Button right click event

    private void OnClick()
    {
        LT.CommonUIController.RewardBoxScreen.RewardBoxClicked(Index);
    }

    #endregion Button right click event

    #region Show reward box methods

    public void ShowRewardBoxFirstTime()
    {
        PlayAnim(CloseStandAnimName);
    }

    /// <summary>
    /// Plays shake, then open, then the looping open-stand pose. actionToInvoke runs as soon as the
    /// open animation ends, while IsBoxOpenAnimationComplete is set only after one open-stand
    /// duration has also passed.
    /// </summary>
    public void OpenRewardBox(System.Action actionToInvoke = null)
    {
        StartCoroutine(WaitForAnimation(TwerkBoxAnimName, () =>
            {
                StartCoroutine(WaitForAnimation(OpenBoxAnimName, () =>
                    {
                        StartCoroutine(WaitForAnimation(OpenStandAnimName, () => LT.CommonUIController.RewardBoxScreen.IsBoxOpenAnimationComplete = true));
                        if (actionToInvoke != null)
                        {
                            actionToInvoke();
                        }
                    }
                ));
            }
        ));
    }

    /// <summary>
    /// Every active box receives this event: the box whose Index matches just raises its rewards,
    /// while the others grey their slots, play the open animation and then raise theirs in the
    /// open-stand pose.
    /// </summary>
    private void RewardBoxOpened(int rewardBoxId)
    {
        ShowRewardsTransforms();

        if (Index != rewardBoxId)
        {
            foreach (RewardBox_EarnedReward box in BoxEarnedRewards)
            {
                box.DisableUnselectedRewardBoxes();
            }

            StartCoroutine(WaitForAnimation(OpenBoxAnimName, () =>
                {
                    PlayAnim(OpenStandAnimName);
                    PlayRewardsOpenCloseAnim(RewardBoxOperationType.Open);
                }));
        }
        else
        {
            PlayRewardsOpenCloseAnim(RewardBoxOperationType.Open);
        }
    }

    public void ShowRewardsTransforms()
    {
        // With three slots and RewardCount 2, slots 0 and 1 are shown and slot 2 is hidden.
        for (int i = 0; i < BoxEarnedRewards.Length; i++)
        {
            BoxEarnedRewards[i].gameObject.SetActive(RewardCount > i);
        }
    }
    #endregion Show reward box methods

    #region Close reward box methods

    public void CloseRewardBox(System.Action actionToInvoke = null)
    {
        GetComponent<BoxCollider>().enabled = true;
        OldPosition = transform.localPosition;

        PlayRewardsOpenCloseAnim(
            RewardBoxOperationType.Close,
            () =>
                {
                    StartCoroutine(WaitForAnimation(
                        CloseBoxAnimName,
                        () =>
                            {
                                PlayAnim(CloseStandAnimName);

                                for (int i = 0; i < BoxEarnedRewards.Length; i++)
                                {
                                    BoxEarnedRewards[i].ResetIcons();
                                }

                                if (actionToInvoke != null)
                                {
                                    actionToInvoke();
                                }
                            }
                    ));
                }
        );
    }
    #endregion Close reward box methods


    #region Animation Methods

    /// <summary>
    /// Plays animName and waits its Duration in seconds before calling actionToInvoke; since
    /// PlayAnim loops the animation, the wait covers one cycle. The name has to exist in the
    /// skeleton data, as its Duration is read directly.
    /// </summary>
    private System.Collections.IEnumerator WaitForAnimation(string animName, System.Action actionToInvoke = null)
    {
        PlayAnim(animName);

        float animationDuration = RewardBoxSkeletonAnimation.skeleton.data.FindAnimation(animName).Duration;
        yield return new WaitForSeconds(animationDuration);

        if (actionToInvoke != null)
        {
            actionToInvoke();
        }
    }

    public void PlayRewardsOpenCloseAnim(RewardBoxOperationType rewardBoxOperationType, System.Action actionToInvoke = null )
    {
        switch (rewardBoxOperationType)
        {
            case RewardBoxOperationType.Close:

                    // Close moves the grid from RewardOpenedPos down to RewardInitialPos with
                    // easeOutBack and hands actionToInvoke to PanAnimation.MoveLocal.
                    PanAnimation.MoveLocal(GridContainer.gameObject, RewardOpenedPos, RewardInitialPos, 2, 0.5f, LeanTweenType.easeOutBack,
                                           0, ScreenOperationsAfterAnimate.Close, actionToInvoke);

                break;

            case RewardBoxOperationType.Open:

                // The grid is laid out again before rising so it matches the slots currently
                // active.
                GridContainer.Reposition();

                PanAnimation.MoveLocal(GridContainer.gameObject, RewardInitialPos, RewardOpenedPos, 2, 0.3f, LeanTweenType.easeOutCubic,
                                        0, ScreenOperationsAfterAnimate.Open, actionToInvoke);

                break;
        }
    }

    public void PlayAnim(string animName)
    {
        if (RewardBoxSkeletonAnimation == null)
        {
            RewardBoxSkeletonAnimation = GetComponent<SkeletonAnimation>();
        }

        // Returning to the setup pose clears bone state left by the previous animation before the
        // new one is set, looping, on track 1.
        if (RewardBoxSkeletonAnimation.skeleton != null)
        {
            RewardBoxSkeletonAnimation.skeleton.SetToSetupPose();
        }

        if (RewardBoxSkeletonAnimation.state != null)
        {
            RewardBoxSkeletonAnimation.state.SetAnimation(1, animName, true);
        }
    }

    #endregion Animation Methods

    public void ResetRewardBoxVariables()
    {
        GetComponent<BoxCollider>().enabled = true;
        // Puts the grid at its lowered position and the box in its closed standing pose, then
        // deactivates every slot and recolours it white.
        GridContainer.transform.localPosition = RewardInitialPos;

        ShowRewardBoxFirstTime();

        foreach (RewardBox_EarnedReward box in BoxEarnedRewards)
        {
            box.gameObject.SetActive(false);
        }

        for (int i = 0; i < BoxEarnedRewards.Length; i++)
        {
            BoxEarnedRewards[i].ResetIcons();
        }
    }
}
