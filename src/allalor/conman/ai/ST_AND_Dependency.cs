/*
 * Composite that is satisfied only when every child dependency is. Initialize, Uninitialize and
 * Reset are forwarded to each child in list order, and Initialize passes the same graph along.
 * Verify checks children in the same order and stops at the first false, so later children are not
 * evaluated then. An empty list yields true.
 */
using System.Collections.Generic;
using System.Linq;
using allalor.conman.ai;
using UnityEngine;

namespace allalor.conman.ai
{
    ///<summary>
    ///Dependency for Logical AND using a composite pattern.
    ///</summary>
    public class ST_AND_Dependency : StateTransitionDependency 
    {
        /// <summary>
        /// The List constructor stores the caller's list itself, so later changes to that list
        /// change this composite; the params constructor builds a new list with ToList.
        /// </summary>
        public List<StateTransitionDependency> Dependencies;

    	public ST_AND_Dependency (List<StateTransitionDependency> aDependencies) 
        {
            Dependencies = aDependencies;
        }

        public ST_AND_Dependency(params StateTransitionDependency[] aDependencies)
        {
            Dependencies = aDependencies.ToList();
        }
    	
        public override bool Verify()
        {
            int max = Dependencies.Count;
            for(int i = 0; i < max; ++i)
            {
                var dependency = Dependencies[i];
                if(!dependency.Verify())
                {
                    return false;
                }
            }
            return true;
        }

    	public override void Initialize (StateMachineGraph aStateMachineGraph)
    	{
    		// The composite's own base setup runs before any child is initialized.
    		base.Initialize (aStateMachineGraph);

            var max = Dependencies.Count;
            for(int i = 0; i < max; ++i)
            {
                Dependencies[i].Initialize(aStateMachineGraph);
            }
    	}

    	public override void Uninitialize ()
    	{
    		base.Uninitialize ();

    		int max = Dependencies.Count;
    		for (int i = 0; i < max; ++i)
    		{
    			Dependencies[i].Uninitialize();
    		}
    	}

        public override void Reset()
        {
            int max = Dependencies.Count;
            for (int i = 0; i < max; ++i)
            {
                Dependencies[i].Reset();
            }
        }
    }
}
