/*
 * Keeps a settings slider in step with sound volume and sound status. On enable the slider shows 0
 * when sound is off, otherwise the stored volume. When a drag ends, a value above zero turns sound
 * on if it was off, and zero turns it off if it was on. The slider value is then always stored as
 * the volume.
 */
using System;
using UnityEngine;

public class Button_Settings_SoundSlider : MonoBehaviour
{
    public UISlider Slider;

    void Awake()
    {
        Slider.onDragFinished += OnDragFinished;
    }

    void OnEnable()
    {
        InitializeSlider();
    }

    void OnDragFinished()
    {
        float value = Slider.value - LegendaryTeam.Instance.SoundVolume;

        if (LegendaryTeam.Instance.SoundStatus == AudioStatus.Off)
        {
            if (Slider.value > 0)
            {
                LegendaryTeam.Instance.ChangeSoundStatus();
            }
        }
        else if(LegendaryTeam.Instance.SoundStatus == AudioStatus.On)
        {
            // The epsilon comparison treats a float value at or next to 0 as zero.
            if (Math.Abs(Slider.value) < Mathf.Epsilon)
            {
                LegendaryTeam.Instance.ChangeSoundStatus();
            }
        }
        LegendaryTeam.Instance.SoundVolume = Slider.value;
    }

    private void InitializeSlider()
    {
        if (LegendaryTeam.Instance.SoundStatus == AudioStatus.Off)
        {
            Slider.value = 0;
        }
        else
        {
            Slider.value = LegendaryTeam.Instance.SoundVolume;
        }
    }
}
