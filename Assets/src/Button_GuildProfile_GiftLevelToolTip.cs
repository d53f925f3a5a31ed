/*
 * Pops a gift-level tooltip open in 0.2 scale steps, holds it, then grows it once more and hides
 * it; disabling the button stops the show routine and hides the tooltip.
 */
using System.Collections;
using UnityEngine;

public class Button_GuildProfile_GiftLevelToolTip : MonoBehaviour
{
    public Transform ToolTipTransform;
    bool _isAnimationWorking;
    
    void OnClick()
    {
    }

    void OnDisable()
    {
        StopCoroutine("ShowGiftLevelToolTipCoroutine");
        _isAnimationWorking = false;
        ToolTipTransform.gameObject.SetActive(false);
    }

    private IEnumerator ShowGiftLevelToolTipCoroutine(float animationDuration=3)
    {  
        // Scale x goes roughly 0.4, 0.6, 0.8, 1.0, 1.2, 1.4, then back down past 1.1 to about 1.0,
        // which gives an overshoot bounce.
        _isAnimationWorking = true;
        ToolTipTransform.transform.localScale = Vector3.one*0.4f;
        ToolTipTransform.gameObject.SetActive(true);
       
        while (ToolTipTransform.transform.localScale.x < 1.3f)
        {
            ToolTipTransform.transform.localScale += (Vector3)Vector2.one * 0.2f;
            yield return new WaitForSeconds(0.01f);
        }

        while (ToolTipTransform.transform.localScale.x > 1.1f)
        {
            ToolTipTransform.transform.localScale -= (Vector3)Vector2.one * 0.2f;
            yield return new WaitForSeconds(0.01f);
        }

        // With the default duration of 3 the tooltip stays up for 4.5 seconds; the closing step is
        // skipped once OnDisable has cleared the flag.
        yield return new WaitForSeconds(1.5f + animationDuration);
        if(_isAnimationWorking)
            StartCoroutine(CloseGiftLevelToolTipCoroutine());  
    }

    private IEnumerator CloseGiftLevelToolTipCoroutine()
    {
        while (ToolTipTransform.transform.localScale.x < 1.3f)
        {
            ToolTipTransform.transform.localScale += (Vector3)Vector2.one * 0.2f;
            yield return new WaitForSeconds(0.015f);
        }

        ToolTipTransform.gameObject.SetActive(false);
        _isAnimationWorking = false;
    }
}
