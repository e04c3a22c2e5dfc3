using UnityEngine;

/// <summary>
/// One touch followed by CDCore, sent as the first parameter of the touch reports.
/// </summary>
public class InputTouchItem
{
    public int m_TouchId;
    /// <summary>
    /// Where the touch last met the ground seen by the dispatching camera.
    /// </summary>
    public Vector3 LastGroundPoint;

    public InputTouchItem(int aTouchId)
    {
        m_TouchId = aTouchId;
    }
}
