/*
 * Shows a member's aid tooltip on click: it fills the label with the member's recent support
 * amount, scales the tooltip open, waits three seconds and scales it closed. Disabling the button
 * stops the pending close and hides the tooltip at once.
 */
using System.Collections;
using UnityEngine;

public class Button_GuildProfile_AidTooltipButton : MonoBehaviour
{
    public Transform AidTooltip;
    private GuildProfilePlayerScrollViewItem _itemScript;
    public UILabel AidAmountLabel;

    void Awake()
    {
        // The tooltip's parent holds the list item whose member summary supplies the amount.
        _itemScript = AidTooltip.parent.gameObject.GetComponent<GuildProfilePlayerScrollViewItem>();
    }

    private void OnClick()
    {
        // A tooltip that is already showing is not restarted.
        if (AidTooltip.gameObject.activeInHierarchy)
            return;
        
        InitializeTooltip();
        StartCoroutine("AidTooltipCoroutine");
    }

    void OnDisable()
    {
        StopCoroutine("AidTooltipCoroutine");

        if (AidTooltip.gameObject.activeInHierarchy)
            AidTooltip.gameObject.SetActive(false);
    }

    void InitializeTooltip()
    {
        AidAmountLabel.text = string.Format(Loc.Guild_Support_Amount, _itemScript.GuildMemberSummary.SupportInLastTimespan);
    }

    private IEnumerator AidTooltipCoroutine()
    {
        PanAnimation.Scale(AidTooltip.gameObject, Vector3.one * 0.8f, AidTooltip.transform.localScale, 0.4f, LeanTweenType.easeOutBack, 0, ScreenOperationsAfterAnimate.Open);  

        yield return new WaitForSeconds(3);

        if (!AidTooltip.gameObject.activeInHierarchy)
            yield break;
     
        PanAnimation.Scale(AidTooltip.gameObject, AidTooltip.transform.localScale, Vector3.one * 0.4f, 0.4f, LeanTweenType.easeInOutBack,0,ScreenOperationsAfterAnimate.Close);
    }
}
