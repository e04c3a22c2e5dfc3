/*
 * Places four arrow markers around a floor object's footprint and tints them to show whether
 * placement is allowed. SetAvailableTileSize positions the arrows for a width and depth, then
 * turns them on and colours them green or red. SetSelectedState hides all four, and
 * DisableFloorArrow resets them to white and turns off the whole object. Every colour change reads
 * an ImageIgloo component from each arrow, so each arrow needs one.
 */
using BelmeZa;
using UnityEngine;

public class FloorObjectArrowScaler : MonoBehaviour
{
    public Transform m_LeftArrow;
    public Transform m_RightArrow;
    public Transform m_TopArrow;
    public Transform m_DownArrow;

    public void SetAvailableTileSize(float aX, float aZ, bool aIsCaseAvailable, ConventionFloorObject aSelectedObject)
    {
        // Positioning happens before colouring; SetColor also turns back on any arrows that
        // SetSelectedState hid.
        this.SetArrowPosition(aX, aZ);
        this.SetColor(aIsCaseAvailable);
    }

    public void SetSelectedState(float aX, float aZ)
    {
        m_LeftArrow.gameObject.SetActive(false);
        m_RightArrow.gameObject.SetActive(false);
        m_TopArrow.gameObject.SetActive(false);
        m_DownArrow.gameObject.SetActive(false);
    }

    /// <summary>
    /// Each arrow sits half the size from the centre plus five sixths of the left arrow's scale,
    /// and all four use the left arrow's scale. aZ moves the top and down arrows along local y.
    /// Example: aX 4 with scale x 1.2 puts the right arrow at 2 + 1.2 - 0.2 = 3.
    /// </summary>
    public void SetArrowPosition(float aX, float aZ)
    {
        // Left
        m_LeftArrow.localPosition = new Vector3(-(aX / 2) - m_LeftArrow.localScale.x + (m_LeftArrow.localScale.x/6), 0, 0);

        // Right
        m_RightArrow.localPosition = new Vector3((aX / 2) + m_LeftArrow.localScale.x - (m_LeftArrow.localScale.x/6), 0, 0);

        // Top
        m_TopArrow.localPosition = new Vector3(0, (aZ / 2) + m_LeftArrow.localScale.z - (m_LeftArrow.localScale.z/6), 0);

        // Down
        m_DownArrow.localPosition = new Vector3(0, -(aZ / 2) - m_LeftArrow.localScale.z + (m_LeftArrow.localScale.z/6), 0);
    }

    public void SetColor(bool aIsCaseAvailable)
    {
        m_LeftArrow.gameObject.SetActive(true);
        m_RightArrow.gameObject.SetActive(true);
        m_TopArrow.gameObject.SetActive(true);
        m_DownArrow.gameObject.SetActive(true);

        if (aIsCaseAvailable)
        {
            m_LeftArrow.GetComponent<ImageIgloo>().color = Color.green;
            m_RightArrow.GetComponent<ImageIgloo>().color = Color.green;
            m_TopArrow.GetComponent<ImageIgloo>().color = Color.green;
            m_DownArrow.GetComponent<ImageIgloo>().color = Color.green;
        }
        else
        {
            m_LeftArrow.GetComponent<ImageIgloo>().color = Color.red;
            m_RightArrow.GetComponent<ImageIgloo>().color = Color.red;
            m_TopArrow.GetComponent<ImageIgloo>().color = Color.red;
            m_DownArrow.GetComponent<ImageIgloo>().color = Color.red;
        }
    }

    /// <summary>
    /// White is restored before deactivation, so a later SetColor starts from a neutral tint.
    /// </summary>
    public void DisableFloorArrow()
    {
        m_LeftArrow.GetComponent<ImageIgloo>().color = Color.white;
        m_RightArrow.GetComponent<ImageIgloo>().color = Color.white;
        m_TopArrow.GetComponent<ImageIgloo>().color = Color.white;
        m_DownArrow.GetComponent<ImageIgloo>().color = Color.white;

        this.gameObject.SetActive(false);
    }
}
