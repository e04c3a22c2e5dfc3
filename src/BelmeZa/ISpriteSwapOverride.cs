/*
 * Sprite swap settings for a selectable: highlight, pressed and disabled sprite names from an
 * atlas, plus transition mode, sprite state and animation triggers.
 */
namespace BelmeZa
{
    using UnityEngine.UI;

    public interface ISpriteSwapOverride
    {
        void Refresh();

        string HighlightSpriteName { get; set; }
        string PressedSpriteName { get; set; }
        string DisabledSpriteName { get; set; }

        IAtlasIgloo GetAtlas { get; }
        void SetAtlas(IAtlasIgloo aAtlas);

        UGUITransitionState transition { get; set; }
        SpriteState spriteState { get; set; }
        AnimationTriggers animationTriggers { get; set; }
    }
}
