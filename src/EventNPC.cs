using System;
using allalor.conman.input;
using BelmeZa;
using UnityEngine;

/// <summary>
/// A special character of the convention (Karen, Jerry...) the player can tap: it carries the texts
/// of its description panel (name, title, description and which button the panel offers) and
/// raises Selected when tapped, then shows the NPC description HUD.
/// </summary>
public class EventNPC : MonoBehaviour
{
    /// <summary>
    /// The action the description panel's button leads to.
    /// </summary>
    public enum EDescriptionButtonType
    {
        None,
        OpenConmunityFeed
    }

    public string Name { get; set; }
    public string Title { get; set; }
    public string Description { get; set; }
    public EDescriptionButtonType DescriptionButtonType { get; set; }

    public event Action Selected;

    private ClickDetector mClickDetector;

    private void Awake()
    {
        mClickDetector = GetComponentInChildren<ClickDetector>();
        if (mClickDetector != null)
        {
            mClickDetector.OnTouchUpDetection += OnTouchUp;
        }
    }

    private void OnDestroy()
    {
        if (mClickDetector != null)
        {
            mClickDetector.OnTouchUpDetection -= OnTouchUp;
        }

        Selected = null;
    }

    private void OnTouchUp(TouchInfo aTouchInfo)
    {
        if (Selected != null)
        {
            Selected();
        }

        if (MonoSingleton<HUDManager>.IsInstantiated)
        {
            MonoSingleton<HUDManager>.Instance.DisplayHud(EScreen.HudEventNpcDescription);
        }
    }
}
