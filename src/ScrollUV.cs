/*
 * Holds a loop duration and scroll direction; it defines no behavior.
 */
using UnityEngine;

public class ScrollUV : MonoBehaviour
{
	public float loopDuration;
	public Vector2 scrollDirection;
}
