/*
 * Abstract wall component; subclasses resize, rotate and texture themselves in SetBoxSize.
 */
using UnityEngine;

public abstract class BoothWall : MonoBehaviour
{
    public abstract void SetBoxSize(float aX, float rY, int type);
}
