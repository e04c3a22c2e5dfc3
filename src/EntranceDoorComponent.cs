/*
 * Exposes a transform, set in the inspector, that serves as the entrance target.
 */
using UnityEngine;

public class EntranceDoorComponent : MonoBehaviour
{
    public Transform m_EntranceTarget;
}
