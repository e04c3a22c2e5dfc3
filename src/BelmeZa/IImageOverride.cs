/*
 * Image that draws a named sprite from an atlas, with flip options and an explicit refresh.
 */
namespace BelmeZa
{
    using UnityEngine;

    public interface IImageOverride
    {
        void SetAtlas(IAtlasIgloo aAtlas);
        void Refresh();

        IAtlasIgloo GetAtlas { get; }
        string SpriteName { get; set; }
        Sprite Sprite { get; set; }
        bool FlipVertical { get; set; }
        bool FlipHorizontal { get; set; }
    }
}
