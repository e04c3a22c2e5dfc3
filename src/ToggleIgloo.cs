/*
 * Toggle built on an AtlasIgloo atlas that it reads from a public field, which Unity serializes,
 * and that lists the ImageIgloo components on its own GameObject as image overrides.
 */
using System.Collections.Generic;
using UnityEngine;

using BelmeZa;

public class ToggleIgloo : AbstractToggleIgloo<AtlasIgloo>
{
	public AtlasIgloo m_Atlas;

	// [Note]: This Property is just defined for avoiding the warning from Snowstorm ( in AbstractToggleIgloo ).
    public override AtlasIgloo Atlas
    {
        get { return m_Atlas; }
        protected set { m_Atlas = value; }
    }

    public override List<IImageOverride> ChildrenImages
    {
        get
        {
            // A new list is built on every read, so callers may change it freely; with no
            // ImageIgloo present it comes back empty.
            List<IImageOverride> l_Children = new List<IImageOverride>();

            ImageIgloo[] l_imageIglooList = this.GetComponents<ImageIgloo>();
            for (int i = 0; i < l_imageIglooList.Length; i++)
                l_Children.Add(l_imageIglooList[i] as IImageOverride);

            return l_Children;
        }
    }
}
