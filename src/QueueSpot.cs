/*
 * One point in a queue line, with the visitor standing there, if any.
 */
using UnityEngine;

public class QueueSpot : MonoBehaviour
{
    public Visitor Visitor;
}
