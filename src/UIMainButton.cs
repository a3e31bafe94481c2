using System;
using UnityEngine;

/// <summary>
/// The game's button. NGUI's click plays its press sound and runs onClick.
/// </summary>
public class UIMainButton : MonoBehaviour
{
    public enum Style
    {
        Normal,
    }

    public UILabel label2;
    public Action onClick;
    public string pressSound;
    public Style style;
    public float width = 300f;
    public float height = 100f;

    public void SetText(string text)
    {
        label2.text = text;
    }

    public void SetStyle(Style style)
    {
        this.style = style;
    }

    public void SetSize(float width, float height)
    {
        this.width = width;
        this.height = height;
    }

    public void FitSizeToText()
    {
        SetSize(Mathf.Max(width, UIUtil.GetTextSize(label2).x + 60), height);
    }

    /// <summary>
    /// After delay, the button grows from nothing to its size in 0.2 s.
    /// </summary>
    public void PlayAppearAnimation(float delay)
    {
        transform.localScale = Vector3.zero;
        gameObject.AddComponent<MiniScript>().Charge(delay + 0.2f, null, null, delegate(MiniScript s)
        {
            transform.localScale = Vector3.one * Mathf.Clamp01((s.elapsed - delay) / 0.2f);
        });
    }

    void OnClick()
    {
        var sound = Zenmetor.SoundManager.SoundManager.Instance.GetEffect(pressSound);
        if (sound != null)
        {
            sound.Play();
            sound.Dispose();
        }
        if (onClick != null)
            onClick();
    }
}
