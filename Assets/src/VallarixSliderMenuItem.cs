using UnityEngine;

/// <summary>
/// An item of a VallarixSlider, known by its Index. It registers itself with the slider above it.
/// </summary>
public class VallarixSliderMenuItem : MonoBehaviour
{
    public int Index;

    private void Start()
    {
        VallarixSlider slider = GetComponentInParent<VallarixSlider>();
        if (slider != null)
        {
            slider.RegisterSliderMenuItem(this);
        }
    }
}
