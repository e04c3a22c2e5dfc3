/*
 * Spins an image every frame by a fixed Euler step, so its speed follows the frame rate.
 */
using UnityEngine;

public class Spinner : MonoBehaviour {

    [SerializeField] private ImageIgloo m_SpinnerImage;
    [SerializeField] private Vector3 m_Rotation;

    private void Update()
    {
        m_SpinnerImage.rectTransform.Rotate( m_Rotation );
    }
}
