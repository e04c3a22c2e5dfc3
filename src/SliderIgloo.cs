using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BelmeZa;

public class SliderIgloo : AbstractSliderIgloo<AtlasIgloo>
{
    public AtlasIgloo m_Atlas;
    public override AtlasIgloo Atlas
    {
        get { return m_Atlas; }
        protected set { m_Atlas = value; }
    }

    public override List<IImageOverride> ChildrenImages
    {
        get
        {
            var temp = new List<IImageOverride>();
            // GetComponentsInChildren looks at this GameObject and its children, so images on
            // child objects are included.
            var children = GetComponentsInChildren<ImageIgloo>();
            for (int i = 0; i < children.Length; ++i)
            {
                temp.Add(children[i]);
            }
            return temp;
        }
    }
}
