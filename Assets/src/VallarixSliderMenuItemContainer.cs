using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The object that holds the items of a VallarixSlider and moves along the slider's axis to bring
/// an item to the centre.
/// </summary>
public class VallarixSliderMenuItemContainer : MonoBehaviour
{
    /// <summary>
    /// The lowest position the container can take on the slider axis: the one that centres the
    /// farthest item.
    /// </summary>
    public float MinPoint { get; private set; }

    private VallarixSlider Slider
    {
        get { return GetComponentInParent<VallarixSlider>(); }
    }

    /// <summary>
    /// Moves the container to the target position on the slider axis: at once when isJump,
    /// otherwise a SlideFactor share of the way each frame until it is there.
    /// </summary>
    public IEnumerator FixScreen(float target, bool isJump)
    {
        VallarixSlider slider = Slider;
        if (!isJump)
        {
            while (Math.Abs(GetPoint(slider) - target) > 0.5f)
            {
                SetPoint(slider, Mathf.Lerp(GetPoint(slider), target, slider.SlideFactor));
                if (slider.ScaleCenteredItem)
                {
                    UpdateMenuItemScales();
                }
                yield return null;
            }
        }

        SetPoint(slider, target);
        if (slider.ScaleCenteredItem)
        {
            UpdateMenuItemScales();
        }
    }

    public void RecalculateMinPoint()
    {
        VallarixSlider slider = Slider;
        float farthest = 0f;
        foreach (Transform item in transform)
        {
            float position = slider.Direction == Directions.Vertical ? item.localPosition.y : item.localPosition.x;
            farthest = Math.Max(farthest, position);
        }

        MinPoint = -farthest;
    }

    /// <summary>
    /// The centred item takes the slider's CenteredItemScaleFactor, every other item its normal size.
    /// </summary>
    public void UpdateMenuItemScales()
    {
        VallarixSlider slider = Slider;
        if (slider.SliderMenuItems == null)
        {
            return;
        }

        foreach (VallarixSliderMenuItem item in slider.SliderMenuItems.Values)
        {
            item.transform.localScale = item == slider.CenteredSliderMenuItem ? Vector3.one * slider.CenteredItemScaleFactor : Vector3.one;
        }
    }

    private float GetPoint(VallarixSlider slider)
    {
        return slider.Direction == Directions.Vertical ? transform.localPosition.y : transform.localPosition.x;
    }

    private void SetPoint(VallarixSlider slider, float point)
    {
        Vector3 position = transform.localPosition;
        transform.localPosition = slider.Direction == Directions.Vertical ? new Vector3(position.x, point, position.z) : new Vector3(point, position.y, position.z);
    }
}
