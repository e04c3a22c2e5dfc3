/*
 * Spawns a vomit object beside the sick guy, stops him and plays the vomit animation. IsVomiting
 * is cleared when that animation ends.
 */
using UnityEngine;
using allalor.conman.ai;

namespace allalor.conman.ai
{
    public class SickGuyVomitState : State
    {
        protected override void Enter()
        {
            var controller = (SickGuyController) mStateMachineGraph.Controller;

            Vector3 spawnPosition = controller.transform.position;
            
            // The offset depends on the direction of travel. At (0,0,0), moving right gives
            // (0.4,0,-0.45), and otherwise (-0.45,0,0.4).
            if (controller.ConventionMover.NavMeshAgentController.IsMovingRight)
            {
                spawnPosition.x += 0.4f;
                spawnPosition.z -= 0.45f;
            }
            else
            {
                spawnPosition.x -= 0.45f;
                spawnPosition.z += 0.4f;
            }

            controller.GameEvent.InstantiateVomitGameObject(spawnPosition);
            controller.ConventionMover.StayOnPlace();
            controller.AnimationSystem.Play(SkinAnimations.EAnimations.Vomit, delegate
            {
                controller.IsVomiting = false;
            });
        }
        
        public override void Execute()
        {
        }
        
        protected override void Exit()
        {
        }
    } // end of class
} // end of namespace
