/*
 * Groups tutorial dependencies for one step jump, with a target step index. SetUpDependencies
 * initialises every dependency, StopDependencies stops them, and VerifyDependencies is true only
 * when all of them verify.
 */
using System.Collections.Generic;
using Allalor.ConMan.Tutorial;
using UnityEngine;

    public class TutorialStepJump : ScriptableObject
    {
        public List<TutorialDependency> Dependencies = new List<TutorialDependency>();
        public byte TargetJumpToStep;
        public int DependencyTypeIndex;
        
        public void Update()
        {
            if (VerifyDependencies())
            {
            }
        }

        public bool VerifyDependencies()
        {
            // An empty list counts as satisfied, because TrueForAll returns true when there are no
            // items.
            return Dependencies.TrueForAll(d => d.Verify());
        }

        public void SetUpDependencies()
        {
            foreach (var d in Dependencies) 
                d.Init();
        }
        public void StopDependencies()
        {
            foreach (var d in Dependencies) 
                d.Cease();
        }
    }
