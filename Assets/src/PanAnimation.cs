using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class for handling animations using LeanTween
/// </summary>
public class PanAnimation : MonoBehaviour
{
    /// <summary>
    /// Current instance of this class. If it is not set, creates a new game object and adds this class as component
    /// Then assign the new instance to current instance
    /// </summary>
    private static PanAnimation _instance;

    /// <summary>
    /// Event to be fired when the animation is at half point
    /// </summary>
    public static event Action AnimationAtHalf;

    /// <summary>
    /// Event to be fired when the animation is begun
    /// </summary>
    public static event Action AnimationStarted;

    /// <summary>
    /// Event to be fired when the animation is finished
    /// </summary>
    public static event Action<GameObject, ScreenOperationsAfterAnimate> AnimationCompleted;

    /// <summary>
    /// Gets the current instance of the class. If it is null, instantiate a new one
    /// </summary>
    public static PanAnimation Instance
    {
        // Unity overloads == so a destroyed instance also compares equal to null, which makes a
        // fresh game object here.
        get
        {
            if (_instance == null)
            {
                // The created object is not marked to survive scene loads, so a scene change can
                // destroy it and the next access builds another.
                GameObject go = new GameObject("_PanAnimation");
                _instance = go.AddComponent<PanAnimation>();
            }

            return _instance;
        }
    }

    #region LeanTween Animations

    /// <summary>
    /// Does move animation in the given time on plane. Eats the given action to be invoked after scale if needed. 
    /// Calls the given gameobject to be moved
    /// </summary>
    public static void MoveLocal(GameObject gameObjectToMove, Vector3 from, Vector3 to, float speed, float moveTime, LeanTweenType leanTweenType, float delay = 0.0f, ScreenOperationsAfterAnimate screenOperation = ScreenOperationsAfterAnimate.None, Action actionToInvokeAfterScale = null)
    {
        // On Open the object is placed at the start position before it is shown, so it never shows
        // for a frame at its old position.
        if (screenOperation == ScreenOperationsAfterAnimate.Open)
        {
            gameObjectToMove.transform.localPosition = from;
            gameObjectToMove.SetActive(true);
        }

        // Canceling here also cancels every other running tween without calling their completion,
        // so their Close deactivation and AnimationCompleted never happen.
        if (LeanTween.isTweening(gameObjectToMove))
        {
            CancelTween(gameObjectToMove.gameObject);
        }

        LeanTween.moveLocal(gameObjectToMove, to, moveTime).setFrom(from).setDelay(delay).setEase(leanTweenType).setOnComplete(() =>
        {
            // On Close the object is hidden and put back at the start position, so the next Open
            // begins from the same place.
            if (screenOperation == ScreenOperationsAfterAnimate.Close)
            {
                gameObjectToMove.SetActive(false);
                gameObjectToMove.transform.localPosition = from;
            }

            // If there is a action to invoke (for passing Action arguments), invoke it
            if (actionToInvokeAfterScale != null)
            {
                actionToInvokeAfterScale();
            }

            // If there is a listener for ending animation, fire it
            if (AnimationCompleted != null)
            {
                // The completion event runs after the caller's action, so listeners see the state
                // that action left.
                AnimationCompleted(gameObjectToMove, screenOperation);
            }
        });
    }


    /// <summary>
    /// Does move animation in the given time on X axis. Eats the given action to be invoked after scale if needed.
    /// Calls the given gameobject to be moved
    /// </summary>
    public static void MoveLocalX(GameObject gameObjectToMove, Vector3 from, float to, float speed, float moveTime, LeanTweenType leanTweenType, float delay = 0.0f, ScreenOperationsAfterAnimate screenOperation = ScreenOperationsAfterAnimate.None, Action actionToInvokeAfterScale = null)
    {
        // The speed parameter is unused; only moveTime decides the duration, the same as in
        // MoveLocal.
        if (screenOperation == ScreenOperationsAfterAnimate.Open)
        {
            gameObjectToMove.transform.localPosition = from;
            gameObjectToMove.SetActive(true);
        }

        if (LeanTween.isTweening(gameObjectToMove))
        {
            CancelTween(gameObjectToMove.gameObject);
        }

        // Only X is tweened; Y and Z keep what the Open step or the current position set.
        LeanTween.moveLocalX(gameObjectToMove, to, moveTime).setFrom(from).setDelay(delay).setEase(leanTweenType).setOnComplete(() =>
        {
            if (screenOperation == ScreenOperationsAfterAnimate.Close)
            {
                gameObjectToMove.SetActive(false);
                gameObjectToMove.transform.localPosition = from;
            }

            // If there is a action to invoke (for passing Action arguments), invoke it
            if (actionToInvokeAfterScale != null)
            {
                actionToInvokeAfterScale();
            }

            // If there is a listener for ending animation, fire it
            if (AnimationCompleted != null)
            {
                AnimationCompleted(gameObjectToMove, screenOperation);
            }
        });
    }

    /// <summary>
    /// Does move animation in the given time on Y axis. Eats the given action to be invoked after scale if needed.
    /// Calls the given gameobject to be moved
    /// </summary>
    public static void MoveLocalY(GameObject gameObjectToMove, Vector3 from, float to, float speed, float moveTime, LeanTweenType leanTweenType, float delay = 0.0f, ScreenOperationsAfterAnimate screenOperation = ScreenOperationsAfterAnimate.None, Action actionToInvokeAfterScale = null)
    {
        if (screenOperation == ScreenOperationsAfterAnimate.Open)
        {
            gameObjectToMove.transform.localPosition = from;
            gameObjectToMove.SetActive(true);
        }

        if (LeanTween.isTweening(gameObjectToMove))
        {
            CancelTween(gameObjectToMove.gameObject);
        }

        // Only Y is tweened; X and Z keep what the Open step or the current position set.
        LeanTween.moveLocalY(gameObjectToMove, to, moveTime).setFrom(new Vector3(from.y, 0f, 0f)).setDelay(delay).setEase(leanTweenType).setOnComplete(() =>
        {
            if (screenOperation == ScreenOperationsAfterAnimate.Close)
            {
                gameObjectToMove.SetActive(false);
                gameObjectToMove.transform.localPosition = from;
            }

            // If there is a action to invoke (for passing Action arguments), invoke it
            if (actionToInvokeAfterScale != null)
            {
                actionToInvokeAfterScale();
            }

            // If there is a listener for ending animation, fire it
            if (AnimationCompleted != null)
            {
                AnimationCompleted(gameObjectToMove, screenOperation);
            }
        });
    }

    /// <summary>
    /// Scales the given object from the given size to the given size in the given time
    /// At the end it invokes the given action
    /// </summary>
    public static void Scale(GameObject gameObjectToScale, Vector3 from, Vector3 to, float scaleTime, LeanTweenType leanTweenType, float delay = 0.0f, ScreenOperationsAfterAnimate screenOperation = ScreenOperationsAfterAnimate.None, Action actionToInvokeAfterScale = null )
    {
        // Scale mirrors the move helpers but restores localScale instead of localPosition on
        // Close.
        if (screenOperation == ScreenOperationsAfterAnimate.Open)
        {
            gameObjectToScale.transform.localScale = from;
            gameObjectToScale.SetActive(true);
        }

        if (LeanTween.isTweening(gameObjectToScale))
        {
            CancelTween(gameObjectToScale.gameObject);
        }
        // Scales animation from the given scale to the target scale with the given ease type
        LeanTween.scale(gameObjectToScale, to, scaleTime).setFrom(from).setDelay(delay).setEase(leanTweenType).setOnComplete(() =>
        {
            if (screenOperation == ScreenOperationsAfterAnimate.Close)
            {
                gameObjectToScale.SetActive(false);
                gameObjectToScale.transform.localScale = from;
            }

            // If there is a action to invoke (for passing Action arguments), invoke it
            if (actionToInvokeAfterScale != null)
            {
                actionToInvokeAfterScale();
            }

            // If there is a listener for ending animation, fire it
            if (AnimationCompleted != null)
            {
                AnimationCompleted(gameObjectToScale, screenOperation);
            }
        });

    }

    /// <summary>
    /// Cancels a running LeanTween of the given game object, then all running tweens
    /// </summary>
    /// <param name="gameObjectToCancel">Game object to be cancelled</param>
    private static void CancelTween(GameObject gameObjectToCancel)
    {
        // Cancels the given object's tweens and then all tweens, with completions skipped in both
        // cases.
        LeanTween.cancel(gameObjectToCancel);
        LeanTween.cancelAll(false);
    }

    /// <summary>
    /// Cancels all tweenes. If according to given call complete variable, calls their end action if there is
    /// </summary>
    public static void CancelAllTweens(bool callComplete = false)
    {
        LeanTween.cancelAll(callComplete);
    }

    /// <summary>
    /// Moves the given object by the given amount from where it stands, in the given time
    /// </summary>
    public void MoveWindowFasterByAmount(GameObject gameObjectToMove, float amountX, float amountY, float moveTime, LeanTweenType leanTweenType, ScreenOperationsAfterAnimate screenOperation)
    {
        Vector3 from = gameObjectToMove.transform.localPosition;
        MoveLocal(gameObjectToMove, from, from + new Vector3(amountX, amountY, 0f), 0f, moveTime, leanTweenType, 0f, screenOperation);
    }

    /// <summary>
    /// Scales the given object from its current scale to the given scale in the given time
    /// </summary>
    public void ScaleWindowByGivenValue(GameObject gameObjectToScale, Vector3 scale, float scaleTime, LeanTweenType leanTweenType, ScreenOperationsAfterAnimate screenOperation)
    {
        Scale(gameObjectToScale, gameObjectToScale.transform.localScale, scale, scaleTime, leanTweenType, 0f, screenOperation);
    }

    /// <summary>
    /// Stops the running tweens of the given object, and of its children if asked
    /// </summary>
    public void StopITweenByGameObject(GameObject gameObjectToStop, bool includeChildren)
    {
        LeanTween.cancel(gameObjectToStop);
        if (includeChildren)
        {
            foreach (Transform child in gameObjectToStop.transform)
                StopITweenByGameObject(child.gameObject, true);
        }
    }
    #endregion

    #region Screen Animations

    /// <summary>
    /// Animates the screen fade to black and back in the given time
    /// </summary>
    public IEnumerator ScreenFadeToBlack(UISprite transparentBackground, float animationTime = .4f)
    {
        // Calculate for loop variables
        int forLoopUpperBound = (int)(animationTime / Time.fixedDeltaTime);

        // The midpoint is rounded up for an odd step count, so with 9 steps the alpha rises on
        // steps 0 to 4 and step 5 is the peak.
        int halfOfUpperBound;
        if (forLoopUpperBound % 2 == 0)
        {
            halfOfUpperBound = forLoopUpperBound / 2;
        }
        else
        {
            halfOfUpperBound = (forLoopUpperBound + 1) / 2;
        }

        // The alpha changes by twice the per-step fraction because it climbs to full over half the
        // time and falls back over the other half. With a 0.4 time and a 0.02 fixed step that is
        // 20 steps of 0.1.
        float alphaValueUnitChangeAmount = Time.fixedDeltaTime / animationTime * 2.0f;

        // Fire the started event
        FireAnimationStarted();

        // Begin the animation, 0 to forLoopUpperBound for the control of half of the animation
        for (int index = 0; index < forLoopUpperBound; index++)
        {
            // If it is first half of the anim, increase the alpha
            if (index < halfOfUpperBound)
            {
                // This assumes the sprite starts at alpha 0; any alpha it already has is added to.
                transparentBackground.alpha += alphaValueUnitChangeAmount;
            }

            // If it is second half of the anim, decrease the alpha
            else if (index > halfOfUpperBound)
            {
                transparentBackground.alpha -= alphaValueUnitChangeAmount;
            }

            // It is at half point, fire the event
            else
            {
                // The peak step forces full opacity, whatever rounding built up, and fires the
                // midpoint event only once.
                transparentBackground.alpha = 1;
                FireAnimationAtHalf();
            }

            // Steps run on fixed updates, so the fade follows physics time and stops while the
            // time scale is 0.
            yield return new WaitForFixedUpdate();
        }

        // At the end, ensure that it is transparent
        transparentBackground.alpha = 0;

        // Fire the animation completed event
        FireAnimationCompleted();
    }

    /// <summary>
    /// Fires the event when the animation is at half point
    /// </summary>
    private void FireAnimationAtHalf()
    {
        if (AnimationAtHalf != null)
        {
            AnimationAtHalf();
        }
    }

    /// <summary>
    /// Fires the event to notify observers that the animation is started
    /// </summary>
    private void FireAnimationStarted()
    {
        if (AnimationStarted != null)
        {
            AnimationStarted();
        }
    }

    /// <summary>
    /// Fires the event to notify observers that the animation is ended
    /// </summary>
    private void FireAnimationCompleted()
    {
        if (AnimationCompleted != null)
        {
            // A screen fade has no single target object, so listeners get null with None and must
            // allow for that.
            AnimationCompleted(null, ScreenOperationsAfterAnimate.None);
        }
    }
    #endregion

}
