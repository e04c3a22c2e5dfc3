/*
 * Binds the persistent cache behaviour base class to AtlasIgloo, exposing the inspector field
 * through the Atlas property.
 */
using BelmeZa;
using UnityEngine;
using UnityEngine.UI;

public class PersistentCacheBehaviour : AbstractPersistentCacheBehaviour<AtlasIgloo>
{
    public AtlasIgloo m_Atlas;

	public override AtlasIgloo Atlas
	{
		get { return m_Atlas; }
		protected set { m_Atlas = value; }
	}
}
