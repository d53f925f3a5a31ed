/*
 * Keeps one tab of TabObjects selected and restyles the tabs whenever the selection changes.
 * Setting CurrentSelectedTabObject first returns the old tab to its base size and depth, using
 * each PanTabObject's change amounts, then enlarges, brightens and raises the new one by the same
 * amounts, so the two steps must stay paired or sizes drift. ChangeTabTo, called from
 * PanTabObject.OnClick, sets the selection and raises the static TabChanged event with the tab's
 * TabTag. OnEnable selects the first list entry and OnDisable clears the selection, which puts the
 * active tab back to its base size.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Script that control tab changes by held adding tabs to it's list. It is not restricted to selected handlers.
/// </summary>
public class PanTabController : MonoBehaviour
{
    #region Unity Inspector

    /// <summary>
    /// When true, each unselected tab shows its TabObjectLine and Curves and the selected tab hides
    /// them.
    /// </summary>
    public bool UseLine;
    /// <summary>
    /// OnEnable selects entry 0, so this list needs at least one tab before the component is
    /// enabled; RegisterTabObject appends here.
    /// </summary>
    public List<PanTabObject> TabObjects = new List<PanTabObject>();
    #endregion

    #region Reading Only Variables

    /// <summary>
    /// Tint for unselected tab backgrounds; the selected one uses _enabledColor.
    /// </summary>
    private readonly Color _disabledColor = new Color(0.643f, 0.643f, 0.643f);
    private readonly Color _enabledColor = Color.white;
    /// <summary>
    /// The notification sprite keeps the same red on every tab, faded to about two-thirds alpha
    /// while its tab is unselected.
    /// </summary>
    private readonly Color _notificationEnableColor = new Color(0.627f, 0, 0);
    private readonly Color _notificationDisableColor = new Color(0.627f, 0, 0, 0.666f);
    #endregion

    #region Private Variables

    private PanTabObject _currentSelectedTabObject;

    #endregion


    /// <summary>
    /// Tab changed action
    /// </summary>
    public static event Action<string> TabChanged;

    /// <summary>
    /// Gets or sets the current selected tab object.
    /// </summary>
    /// <value>
    /// The current selected tab object.
    /// </value>
    public PanTabObject CurrentSelectedTabObject
    {
        get
        {
            return _currentSelectedTabObject;
        }
        set
        {
            // Returning here keeps a repeated assignment from applying the size and depth deltas
            // twice.
            if (_currentSelectedTabObject == value) return;
            //Deactive last one
            if (_currentSelectedTabObject != null)
            {
                if (UseLine)
                {
                _currentSelectedTabObject.TabObjectLine.gameObject.SetActive(true);
                foreach (var TabObjectCurve in _currentSelectedTabObject.Curves)
                {
                    TabObjectCurve.transform.gameObject.SetActive(true);
                } 
                }

                // Undoes exactly what selection added: sprite width, depth (by 2), font size and
                // notification width all drop by the amounts PanTabObject computed in Awake.
                _currentSelectedTabObject.TabObjectTransform.gameObject.SetActive(false);
                _currentSelectedTabObject.TabObjectUiSprite.color = _disabledColor;
                _currentSelectedTabObject.TabObjectUiSprite.width -= _currentSelectedTabObject.TabObjectSpriteChangeAmount;
                _currentSelectedTabObject.TabObjectUiSprite.depth -= 2;

                if (_currentSelectedTabObject.TabObjectLabel != null)
                {
                    _currentSelectedTabObject.TabObjectLabel.fontSize -= _currentSelectedTabObject.TabObjectLabelChangeAmount;
                }

                if (_currentSelectedTabObject.TabObjectIconSprite != null)
                {
                    _currentSelectedTabObject.TabObjectIconSprite.width -= _currentSelectedTabObject.TabObjectIconSpriteChangeAmount;
                }

                // Notification changes apply only when the sprite exists and UseNotification is
                // set, the same condition under which PanTabObject computes its amount.
                if ((_currentSelectedTabObject.TabNotificationSprite != null) && _currentSelectedTabObject.UseNotification)
                {
                    _currentSelectedTabObject.TabNotificationSprite.color = _notificationDisableColor;
                    _currentSelectedTabObject.TabNotificationSprite.width -= _currentSelectedTabObject.TabObjectActivityNotificationSpriteChangeAmount;
                }
            }

            _currentSelectedTabObject = value;

            // Null, as set by OnDisable, skips this block so no tab ends up selected.
            if (_currentSelectedTabObject != null)
            {

                //If line is used, line is turned off for the selected tabObject and turned on for all others.
                foreach (var TabObject in TabObjects)
                {
                    // Every registered tab is recolored and has its line state set here, not only
                    // the previous one, so tabs never selected yet still get the unselected look.
                    if (TabObject == _currentSelectedTabObject)
                    {
                        TabObject.TabObjectUiSprite.color = _enabledColor;
                        if (UseLine)
                        {
                            TabObject.TabObjectLine.gameObject.SetActive(false);
                            foreach (var TabObjectCurve in TabObject.Curves)
                            {
                                TabObjectCurve.transform.gameObject.SetActive(false);
                            } 
                        }

                        continue;
                    }

                    TabObject.TabObjectUiSprite.color = _disabledColor;
                    if (UseLine)
                    {
                        TabObject.TabObjectLine.gameObject.SetActive(true);
                        foreach (var TabObjectCurve in TabObject.Curves)
                        {
                            TabObjectCurve.transform.gameObject.SetActive(true);
                        } 
                    }
                }


                // Shows the tab's own content transform; the deselect branch hides it again.
                _currentSelectedTabObject.TabObjectTransform.gameObject.SetActive(true);
                _currentSelectedTabObject.TabObjectUiSprite.color = _enabledColor;

                if (_currentSelectedTabObject.TabObjectIconSprite != null)
                {
                    _currentSelectedTabObject.TabObjectIconSprite.width += _currentSelectedTabObject.TabObjectIconSpriteChangeAmount;
                }

                if (_currentSelectedTabObject.TabObjectLabel != null)
                {
                    _currentSelectedTabObject.TabObjectLabel.fontSize += _currentSelectedTabObject.TabObjectLabelChangeAmount;
                }

                if ((_currentSelectedTabObject.TabNotificationSprite != null) && _currentSelectedTabObject.UseNotification)
                {
                    _currentSelectedTabObject.TabNotificationSprite.color = _notificationEnableColor;
                    _currentSelectedTabObject.TabNotificationSprite.width += _currentSelectedTabObject.TabObjectActivityNotificationSpriteChangeAmount;
                }

                // Raising depth by 2 draws the selected sprite over its neighbours; the deselect
                // branch subtracts the same 2.
                _currentSelectedTabObject.TabObjectUiSprite.width += _currentSelectedTabObject.TabObjectSpriteChangeAmount;
                _currentSelectedTabObject.TabObjectUiSprite.depth += 2;
            }
        }
    }

    public void OnEnable()
    {
        CurrentSelectedTabObject = TabObjects[0];
    }

    private void OnDisable()
    {
        CurrentSelectedTabObject = null;
    }

    /// <summary>
    /// Registers the tab object.
    /// </summary>
    /// <param name="tabObject">The tab object.</param>
    public void RegisterTabObject(PanTabObject tabObject)
    {
        TabObjects.Add(tabObject);
    }

    /// <summary>
    /// Changes the tab to.
    /// </summary>
    /// <param name="tabObject">The tab object.</param>
    public void ChangeTabTo(PanTabObject tabObject)
    {
        // Reselecting the current tab returns here, so TabChanged fires only on a real change.
        if (tabObject == CurrentSelectedTabObject) return;


        CurrentSelectedTabObject = tabObject;

        if (TabChanged != null)
        {
            // Static event: handlers hear changes from every controller instance and receive only
            // the tag string.
            TabChanged(tabObject.TabTag);
        }
    }
}
