/*
 * Describes one tab and its parts and, in Awake, finds the PanTabController on its parent and
 * works out how much each part grows when selected. Clicks forward the tab to that controller's
 * ChangeTabTo.
 */
using UnityEngine;

/// <summary>
/// PanTabObject script controls tab object animations and look with TabController.
/// </summary>
public class PanTabObject : MonoBehaviour
{
    #region Unity Inspector

    public string TabTag;
    public bool UseNotification;
    public Transform TabObjectTransform;
    public Transform TabObjectLine;
    public UISprite TabObjectUiSprite;
    public UILabel TabObjectLabel;
    public UISprite TabObjectIconSprite;
    public UISprite TabNotificationSprite;
    public UISprite[] Curves;
    

    #endregion

    #region Private Variables

    private PanTabController _commonTabController;

    #endregion

    #region Public Variables

    public float ScaleFactor = 0.9f;

    public int TabObjectSpriteChangeAmount { get; set; }
    public int TabObjectIconSpriteChangeAmount { get; set; }
    public int TabObjectLabelChangeAmount { get; set; }
    public int TabObjectActivityNotificationSpriteChangeAmount { get; set; }

    #endregion

    #region Unity Methods

    private void Awake()
    {
        // The tab must sit directly under the controller's object; OnClick relies on this
        // reference.
        _commonTabController = transform.parent.GetComponent<PanTabController>();

        // Each amount is the size minus its truncated scaled size; for width 100 and ScaleFactor
        // 0.9 that is 100 - 90 = 10, added on select and removed on deselect.
        TabObjectSpriteChangeAmount = TabObjectUiSprite.width - (int)(TabObjectUiSprite.width * ScaleFactor);

        if (TabObjectLabel != null)
        {
            TabObjectLabelChangeAmount = TabObjectLabel.fontSize - (int)(TabObjectLabel.fontSize * ScaleFactor);
        }

        if (TabObjectIconSprite != null)
        {
            TabObjectIconSpriteChangeAmount = TabObjectIconSprite.width - (int)(TabObjectIconSprite.width * ScaleFactor);
        }

        if ((TabNotificationSprite != null) && UseNotification)
        {
            TabObjectActivityNotificationSpriteChangeAmount = TabNotificationSprite.width - (int)(TabNotificationSprite.width * ScaleFactor);
        }
    }

    public void OnClick()
    {
        _commonTabController.ChangeTabTo(this);
    }

    #endregion
}
