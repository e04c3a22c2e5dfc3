/*
 * Stretches the box content to the given X and Z sizes while keeping its height, and repeats the
 * texture along X to match the width.
 */
using UnityEngine;

public class ConstructionBox : BelmeZa.UnityBehaviour
{
    public GameObject m_StrecthedContent;
	public Renderer m_BoxRenderer;

    public void SetBoxSize(float aX, float aZ)
    {
        Transform t = m_StrecthedContent.transform;
        var y = t.localScale.y;
        t.localScale = new Vector3(aX, y, aZ);
        m_BoxRenderer.material.mainTextureScale = new Vector2(aX, 1.0f);
    }
}
