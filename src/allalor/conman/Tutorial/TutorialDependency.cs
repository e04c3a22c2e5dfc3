/*
 * Base for tutorial steps stored as ScriptableObject assets. Init clears the satisfied flag and
 * runs the Initialize hook. Subclasses set mIsSatisfied when their condition is met, Verify
 * reports the flag, and Cease tears the step down.
 */
using UnityEngine;

using BelmeZa;

namespace Allalor.ConMan.Tutorial
{
    [System.Serializable]
    public abstract class TutorialDependency : ScriptableObject
    {
        public delegate void OnDependencySatisfied();
        protected bool mIsSatisfied;

        public abstract void Cease();

        protected virtual void Initialize() { }
        public void Init()
        {
            // Cleared first because field values persist on the asset, so a true left from an
            // earlier run would otherwise complete the step immediately.
            mIsSatisfied = false;
            Initialize();
        }

        public virtual bool Verify() { return mIsSatisfied; }
    }
}
