/*
 * Base for transitions that animate in and out, each handing itself to a completion callback.
 */
using System;
using UnityEngine;

public abstract class AbstractTransition : MonoBehaviour
{
    public abstract void PlayInAnimation(Action<AbstractTransition> aCompletionCallback);
    public abstract void PlayOutAnimation(Action<AbstractTransition> aCompletionCallback);
}
