/*
 * Keeps a settings slider in step with music volume and music status. On enable the slider shows 0
 * when music is off, otherwise the stored volume. When a drag ends, a value above zero turns music
 * on if it was off, and zero turns it off if it was on. The slider value is then always stored as
 * the volume.
 */
using System;
using UnityEngine;

public class Button_Settings_MusicSlider : MonoBehaviour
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
        float value = Slider.value - LegendaryTeam.Instance.MusicVolume;

        if (LegendaryTeam.Instance.MusicStatus == AudioStatus.Off)
        {
            if (Slider.value > 0)
            {
                LegendaryTeam.Instance.ChangeMusicStatus();
            }
        }
        else if (LegendaryTeam.Instance.MusicStatus == AudioStatus.On)
        {
            // The epsilon comparison treats a float value at or next to 0 as zero.
            if (Math.Abs(Slider.value) < Mathf.Epsilon)
            {
                LegendaryTeam.Instance.ChangeMusicStatus();
            }
        }
        LegendaryTeam.Instance.MusicVolume = Slider.value;
    }

    private void InitializeSlider()
    {
        if (LegendaryTeam.Instance.MusicStatus == AudioStatus.Off)
        {
            Slider.value = 0;
        }
        else
        {
            Slider.value = LegendaryTeam.Instance.MusicVolume;
        }
    }
}
