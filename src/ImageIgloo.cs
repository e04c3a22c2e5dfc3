/*
 * Binds the generic image base class to AtlasIgloo through a serialized atlas field.
 */
using UnityEngine;
using UnityEngine.UI;
using BelmeZa;

public class ImageIgloo : AbstractImageIgloo<AtlasIgloo>
{
    public AtlasIgloo m_Atlas;

	public override AtlasIgloo Atlas
	{
		get { return m_Atlas; }
		protected set { m_Atlas = value; }
	}
}
