/*
 * Holds the superfan idle and in place for a picture and forces him to face right. Facing updates
 * stay frozen until Exit turns them back on.
 */
using DG.Tweening;
using BelmeZa;
using UnityEngine;
using allalor.conman.ai;

namespace allalor.conman.ai
{
    public class SuperfanPictureState : State
    {
        private SuperfanController mSuperfan;
        
        protected override void Enter()
        {
            mSuperfan = (SuperfanController) mStateMachineGraph.Controller;
            mSuperfan.ConventionMover.StayOnPlace();
            mSuperfan.ConventionMover.SetAvoidancePriority(ENavMeshPriority.SuperfanIdle);
            mSuperfan.AnimationSystem.Play(SkinAnimations.EAnimations.Idle);
            mSuperfan.AnimationSystem.ForceLookingDirectionToRight();
            // Set after forcing the right-facing direction, so the animation system does not turn
            // him back while the picture lasts.
            mSuperfan.AnimationSystem.IsFacingDirectionUpdated = false;
        }
        
        public override void Execute()
        {
            
        }
        
        protected override void Exit()
        {
            // Turns facing updates back on so normal movement can turn him again.
            mSuperfan.AnimationSystem.IsFacingDirectionUpdated = true;
        }
    } // end of class
} // end of namespace
