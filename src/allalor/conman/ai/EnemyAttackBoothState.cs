/*
 * Drives an enemy standing at its group's target booth: it stops moving, waits out an attack
 * interval, plays a family-specific attack animation and sound, and applies damage when the
 * animation finishes. When the booth is gone or knocked out, the enemy idles, and the group leader
 * destroys a knocked-out booth and clears the group target. Exit stops any attack sound still
 * playing.
 */
using UnityEngine;
using BelmeZa;

namespace allalor.conman.ai
{
    public class EnemyAttackBoothState : State
    {
        private EnemyController mController;
        private IAudioObject mAttackSound;
        /// <summary>
        /// Timer summed from Convention delta time and compared with mTargetAttackInterval, which
        /// Enter reads from the template's boothAttackSpeed.
        /// </summary>
        private float mCurrentAttackInterval;
        private float mTargetAttackInterval;

        private TimeContext mTimeContext;


        public override void Execute()
        {
            // Tout va bien, on peut attaquer un booth
            if (mController.Group.TargetBooth != null && !mController.Group.TargetBooth.IsKO)
            {
                if (mController.Group.RampagePaused)
                    return;

                // Once the timer reaches the target it stays there until the animation callback
                // zeroes it, so no new attack starts while one is playing.
                if (mCurrentAttackInterval >= mTargetAttackInterval)
                    return;

                mCurrentAttackInterval += mTimeContext.DeltaTime;

                // Example: with a target of 2 and 0.5 per frame, the timer reads 0.5, 1.0, 1.5,
                // then 2.0, and only that fourth frame launches the attack.
                if (mCurrentAttackInterval < mTargetAttackInterval)
                    return;

                SkinAnimations.EAnimations lAnimation = SkinAnimations.EAnimations.AlienBoothAttackCapuli;

				// Seul le Corpo fais un Attack
				bool isCorpo = ( mController.ReferenceIdentifier == EEnemy.Corpolian || 
								 mController.ReferenceIdentifier == EEnemy.CorpolianVanguard || 
								 mController.ReferenceIdentifier == EEnemy.CorpolianElite);

				if ( isCorpo ) { lAnimation = SkinAnimations.EAnimations.AlienBoothAttack; }
                // The callback hits the booth only if it still exists when the animation ends,
                // then restarts the timer and returns to fight idle.
                mController.AnimationSystem.Play(lAnimation, delegate
                {
                    if (mController.Group.TargetBooth)
                        mController.Group.TargetBooth.ReceiveDamages(mController.DamageToBooths);

                    this.mCurrentAttackInterval = 0.0f;
                    mController.AnimationSystem.Play(SkinAnimations.EAnimations.AlienfightIdle);
                });

                // The sound starts together with the animation rather than when damage lands.
                PlayAttackSound(mController.ReferenceIdentifier);
            }

            // Le booth a planté, on revient au comportement d'équipe
            else
            {
                // Reached when the booth is null or KO; non-leaders only idle, while the leader
                // tears down a KO booth and clears the target for the whole group.
                mController.AnimationSystem.Play(SkinAnimations.EAnimations.AlienfightIdle);

                if (mController.GroupMember.IsLeader)
                {
                    if (mController.Group.TargetBooth != null && mController.Group.TargetBooth.IsKO)
                        mController.Group.DestroyBooth();

                    mController.Group.SetBoothTarget(mController.GroupMember, null);
                }
            }
        }

        protected override void Enter()
        {
            this.mController = (EnemyController)mStateMachineGraph.Controller;
            this.mTargetAttackInterval = this.mController.Template.boothAttackSpeed;
            this.mController.AnimationSystem.Play(SkinAnimations.EAnimations.AlienfightIdle);

            this.mTimeContext = MonoSingleton<TimeModule>.Instance.GetTimeContext(ETimeContext.Convention);
            this.mController.ConventionMover.StayOnPlace();

			// Deselects the target booth in the editor if the player has it selected.
			if (ConventionEditorModule.Instance.SelectedObject != null && ConventionEditorModule.Instance.SelectedObject.BoothController == mController.Group.TargetBooth)
				ConventionEditorModule.Instance.UnselectCurrentObject();
		}

        protected override void Exit()
        {
            StopAttackSound();
        }

        #region AudioSection

        /// <summary>
        /// Capuli and Odran families get their own effects, Corpolian and Teripian share one, and
        /// any other enemy plays no sound.
        /// </summary>
        private void PlayAttackSound(EEnemy aEnemyId)
        {
            switch (aEnemyId)
            {
                case EEnemy.Capuli:
                case EEnemy.CapuliMarksman:
                case EEnemy.CapuliAssassin:
                    mAttackSound = ConManAudioManager.Instance.PlaySFX("sfx_battle_AliensLaserRifleAttack", 0.9f);
                    break;
                case EEnemy.Corpolian:
                case EEnemy.CorpolianVanguard:
                case EEnemy.CorpolianElite:
                    mAttackSound = ConManAudioManager.Instance.PlaySFX("sfx_battle_superfanTakeHit", 0.9f, 0.5f);
                    break;
                case EEnemy.Teripian:
                case EEnemy.TeripianSpaceWarlock:
                case EEnemy.TeripianSpaceMage:
                    mAttackSound = ConManAudioManager.Instance.PlaySFX("sfx_battle_superfanTakeHit", 0.9f, 0.5f);
                    break;
                case EEnemy.Odran:
                case EEnemy.OdranPrime:
                case EEnemy.OdranBoothsEater:
                    mAttackSound = ConManAudioManager.Instance.PlaySFX("sfx_battle_AlienLargeBeamAttack", 0.9f);
                    break;
                default: break;
            }
        }

        private void StopAttackSound()
        {
            // Disposes only a sound that is still playing; the reference is cleared either way.
            if (mAttackSound != null)
                if (mAttackSound.IsPlaying())
                    mAttackSound.Dispose();

            mAttackSound = null;
        }

        #endregion
    }
}
